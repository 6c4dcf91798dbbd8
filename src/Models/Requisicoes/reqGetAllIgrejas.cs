/*
 * Empty class; with Json.NET it serializes to an empty object.
 */
namespace Koi.Models.Requisicoes
{
    class reqGetAllIgrejas
    {
    }
}
