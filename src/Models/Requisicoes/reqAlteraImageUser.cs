/*
 * Empty class with no members; Json.NET serializes it as an empty JSON object.
 */
namespace Koi.Models.Requisicoes
{
    class reqAlteraImageUser
    {
    }
}
