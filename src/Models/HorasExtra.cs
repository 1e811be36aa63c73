/*
 * Plain record of uo, nif_uo, ano_let and nif_func strings with a decimal horas.
 */
namespace IgefeLIB.Models
{
    public class HorasExtra
    {
        public string uo { get; set; }
        public string nif_uo { get; set; }
        public string ano_let { get; set; }
        public string nif_func { get; set; }
        public decimal horas { get; set; }
    }
}
