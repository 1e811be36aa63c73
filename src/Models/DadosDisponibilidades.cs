using System.Collections.Generic;

namespace IgefeLIB.Models
{
    /// <summary>
    /// Reply shape with an items list; each Dados has uo and nif strings, integer ano and mes, a
    /// modulo string and a decimal valor.
    /// </summary>
    public class DadosDisponibilidades
    {
        public List<Dados> items { get; set; }

        public class Dados
        {
            public string uo { get; set; }
            public string nif { get; set; }
            public int ano { get; set; }
            public int mes { get; set; }
            public string modulo { get; set; }
            public decimal valor { get; set; }
        }
    }
}
