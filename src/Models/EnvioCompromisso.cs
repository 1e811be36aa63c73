/*
 * Pair of strings, id_pedido and n_compromisso, posted as one JSON object.
 */
namespace IgefeLIB.Models
{
    public class EnvioCompromisso
    {
        public string id_pedido { get; set; }
        public string n_compromisso { get; set; }
    }
}
