/*
 * Wraps one list of strings, datas, which starts null until assigned.
 */
using System.Collections.Generic;

namespace Koi.Models.Entidades
{
    public class listDatas
    {
        public List<string> datas { get; set; }
    }
}
