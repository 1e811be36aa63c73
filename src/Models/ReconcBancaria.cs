/*
 * Plain record of uo, integer ano and mes, and two decimal balances.
 */
namespace IgefeLIB.Models
{
    public class ReconcBancaria
    {
        public string uo { get; set; }
        public int ano { get; set; }
        public int mes { get; set; }
        public decimal saldo_bancario { get; set; }
        public decimal saldo_contabilistico { get; set; }
    }
}
