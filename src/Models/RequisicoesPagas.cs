/*
 * Reply shape with an items list; each Dados has uo, nif, integer ano and n_req, a decimal valor,
 * and mes as a string, so a padded month like "03" keeps its zero.
 */
using System.Collections.Generic;

namespace IgefeLIB.Models
{
    public class RequisicoesPagas
    {
        public List<Dados> items { get; set; }

        public class Dados
        {
            public string uo { get; set; }
            public string nif { get; set; }
            public int ano { get; set; }
            public string mes { get; set; }
            public int n_req { get; set; }
            public decimal valor { get; set; }
        }
    }
}
