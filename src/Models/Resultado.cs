/*
 * Bundles a call's outcome: message and error texts, HTTP status code and description as strings,
 * the parsed Dados of type T, and a Success flag; the full constructor just calls SetValores, and
 * the empty one leaves every property at its default.
 */
namespace IgefeLIB.Models
{
    public class Resultado<T>
    {
        public string Msg { get; set; }
        public string MsgErro { get; set; }
        public string StatusCode { get; set; }
        public string StatusDescription { get; set; }
        public T Dados { get; set; }
        public bool Success { get; set; }

        public Resultado()
        {
        }

        public Resultado(string msg, string msgErro, string statusCode, string statusDescription, T dados, bool success)
        {
            SetValores(msg, msgErro, statusCode, statusDescription, dados, success);
        }

        /// <summary>
        /// Each argument replaces its property outright, null included, so reusing an instance
        /// keeps nothing from an earlier call.
        /// </summary>
        public void SetValores(string msg, string msgErro, string statusCode, string statusDescription, T dados, bool success)
        {
            Msg = msg;
            MsgErro = msgErro;
            StatusCode = statusCode;
            StatusDescription = statusDescription;
            Dados = dados;
            Success = success;
        }
    }
}
