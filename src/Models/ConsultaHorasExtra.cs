/*
 * Wraps a reply whose items array holds one Dados per entry, each with strings uo, nif_uo,
 * ano_let, est_hor and nif_func plus a decimal horas value.
 */
using System.Collections.Generic;

namespace IgefeLIB.Models
{
    public class ConsultaHorasExtra
    {
        public List<Dados> items { get; set; }

        public class Dados
        {
            public string uo { get; set; }
            public string nif_uo { get; set; }
            public string ano_let { get; set; }
            public string est_hor { get; set; }
            public string nif_func { get; set; }
            public decimal horas { get; set; }
        }
    }
}
