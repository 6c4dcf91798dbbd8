/*
 * Minimal shape carrying only a name string and nothing else.
 */
namespace Koi.Models.Entidades
{
    public class MembroGraficoParsed
    {
        public string name { get; set; }
    }
}
