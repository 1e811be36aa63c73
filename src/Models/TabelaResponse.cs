/*
 * Reply shape for code tables: an items list of Dados, each a codigo with its descricao; several
 * response types inherit it unchanged.
 */
using System.Collections.Generic;

namespace IgefeLIB.Models
{
    public class TabelaResponse
    {
        public List<Dados> items { get; set; }

        public class Dados
        {
            public string codigo { get; set; }
            public string descricao { get; set; }
        }
    }
}
