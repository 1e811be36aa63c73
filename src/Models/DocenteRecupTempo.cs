/*
 * Plain record of uo, nif and nif_pes strings with integer ano and dias.
 */
namespace IgefeLIB.Models
{
    public class DocenteRecupTempo
    {
        public string uo { get; set; }
        public string nif { get; set; }
        public int ano { get; set; }
        public string nif_pes { get; set; }
        public int dias { get; set; }
    }
}
