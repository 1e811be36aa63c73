/*
 * Same paged code-and-description list as TabelaResponse, with no members of its own.
 */
namespace IgefeLIB.Models
{
    public class AcaoResponse : TabelaResponse
    {
    }
}
