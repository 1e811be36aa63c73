namespace IgefeLIB.Models
{
    /// <summary>
    /// Plain record of uo, nif, tipo, sub_tipo and estado strings with integer ano and mes.
    /// </summary>
    public class RespostaPedExBloqMes
    {
        public string uo { get; set; }
        public string nif { get; set; }
        public int ano { get; set; }
        public int mes { get; set; }
        public string tipo { get; set; }
        public string sub_tipo { get; set; }
        public string estado { get; set; }
    }
}
