/*
 * Plain record of integer ano, uo string and decimal valor.
 */
namespace IgefeLIB.Models
{
    public class OrcamentoAtribuido
    {
        public int ano { get; set; }
        public string uo { get; set; }
        public decimal valor { get; set; }
    }
}
