/*
 * Titled, dated container whose palavras list starts null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Koi.Models.Entidades
{
    class PalavraCelula
    {
        public DateTime dt_Cad { get; set; }
        public string title { get; set; }
        public List<palavra> palavras { get; set; }
    }
}
