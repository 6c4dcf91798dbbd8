/*
 * Item of PalavraCelula.palavras holding two strings, tituloTopico and conteudo.
 */
namespace Koi.Models.Entidades
{
    public class palavra
    {
        public string tituloTopico { get; set; }
        public string conteudo { get; set; }
    }
}
