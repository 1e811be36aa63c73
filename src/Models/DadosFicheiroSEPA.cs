/*
 * Plain record of uo, integer ano, mes and n_req, and a ficheiro string.
 */
namespace IgefeLIB.Models
{
    public class DadosFicheiroSEPA
    {
        public string uo { get; set; }
        public int ano { get; set; }
        public int mes { get; set; }
        public int n_req { get; set; }
        public string ficheiro { get; set; }
    }
}
