using System.Collections.Generic;

namespace IgefeLIB.Models
{
    /// <summary>
    /// Reply body listing server messages, as in {"messages":[{"msg":"..."}]}.
    /// </summary>
    public class RespostaEnvio
    {
        public List<Mensagem> messages { get; set; }
    }
}
