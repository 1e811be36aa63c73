/*
 * Reply shape with an items list; each Dados has cod_uo, nif, id_ano_letivo and id_pedido strings
 * and a decimal valor.
 */
using System.Collections.Generic;

namespace IgefeLIB.Models
{
    public class PedidosCompromissos
    {
        public List<Dados> items { get; set; }

        public class Dados
        {
            public string cod_uo { get; set; }
            public string nif { get; set; }
            public string id_ano_letivo { get; set; }
            public string id_pedido { get; set; }
            public decimal valor { get; set; }
        }
    }
}
