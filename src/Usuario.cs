/*
 * A plain holder for a user's name and password strings.
 */
namespace Koi
{
    public class Usuario
    {
        public string name { get; set; }
        public string password { get; set; }
    }
}
