/*
 * Plain record of uo, integer ano, mes and n_req, nif and iban strings, and a decimal valor.
 */
namespace IgefeLIB.Models
{
    public class DadosSEPA
    {
        public string uo { get; set; }
        public int ano { get; set; }
        public int mes { get; set; }
        public int n_req { get; set; }
        public string nif { get; set; }
        public string iban { get; set; }
        public decimal valor { get; set; }
    }
}
