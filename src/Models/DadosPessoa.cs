/*
 * Plain record of three strings: uo, nif_pes and nome.
 */
namespace IgefeLIB.Models
{
    public class DadosPessoa
    {
        public string uo { get; set; }
        public string nif_pes { get; set; }
        public string nome { get; set; }
    }
}
