/*
 * Plain record of uo, nif and n_doc strings, integer ano and decimal valor.
 */
namespace IgefeLIB.Models
{
    public class DocumentoReceita
    {
        public string uo { get; set; }
        public string nif { get; set; }
        public int ano { get; set; }
        public string n_doc { get; set; }
        public decimal valor { get; set; }
    }
}
