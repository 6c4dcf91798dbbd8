/*
 * Holds a base name and a token as two settable strings.
 */
namespace Koi.Models.Util
{
    public class reqBasaToken
    {
        public string baseUsed { get; set; }
        public string token { get; set; }
    }
}
