/*
 * Same code-and-description list as TabelaResponse, with nothing added.
 */
namespace IgefeLIB.Models
{
    public class FonteFinanciamentoResponse : TabelaResponse
    {
    }
}
