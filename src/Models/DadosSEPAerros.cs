/*
 * Plain record of uo, integer ano and mes, and nif and erro strings.
 */
namespace IgefeLIB.Models
{
    public class DadosSEPAerros
    {
        public string uo { get; set; }
        public int ano { get; set; }
        public int mes { get; set; }
        public string nif { get; set; }
        public string erro { get; set; }
    }
}
