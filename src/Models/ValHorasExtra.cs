/*
 * Only nests Dados, the outer class having no members; Dados holds uo, nif_uo, nif, integer ano
 * and mes, and a decimal valor.
 */
namespace IgefeLIB.Models
{
    public class ValHorasExtra
    {
        public class Dados
        {
            public string uo { get; set; }
            public string nif_uo { get; set; }
            public int ano { get; set; }
            public int mes { get; set; }
            public string nif { get; set; }
            public decimal valor { get; set; }
        }
    }
}
