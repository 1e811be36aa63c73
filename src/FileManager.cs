/*
 * Sends one payload, either a JSON body or a file from disk, as an HTTP POST to a REST endpoint
 * and turns the reply into a success flag plus a message text. The two public EnviarFicheiro
 * overloads unpack the Credenciais and delegate to private overloads. The private overloads put
 * the user name and password in request headers, run the request through RestSharp, and, when
 * asked, replace the deserialized data with the result of Utils.Deserialize. They then build a
 * Resultado<RespostaEnvio>. Each server message in the reply is prefixed with a readable endpoint
 * name, looked up in a static table keyed by the last URL segment.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using IgefeLIB.Models;
using RestSharp;

namespace IgefeLIB.Services
{
    /// <summary>
    /// Has no instance fields: every call creates its own RestClient and RestRequest, so calls
    /// share nothing but the static description table.
    /// </summary>
    public class FileManager
    {
        /// <summary>
        /// Pode ser usado com urls completos
        /// https://domain.xpto.Endpoint/otherendPoint/file; 
        /// e com endpoints simples
        /// EndPoint/otherEndpoint
        /// </summary>
        /// <param name="endPointOuFicheiro"></param>
        private static string DescricaoAmigavelEndPoint(string endPointOuFicheiro)
        {
            // Null, empty or blank input is returned unchanged, so callers always get back the
            // value they passed in.
            if (string.IsNullOrWhiteSpace(endPointOuFicheiro))
                return endPointOuFicheiro;

            // Only the text after the last '/' matters, so a full URL and a bare endpoint path
            // reduce to the same key. Example: "ords/igefe/addnd/addnd_pessoas" gives
            // "addnd_pessoas", which maps to "Pessoas".
            var segmentos = endPointOuFicheiro.Split('/');
            // The extension is dropped so a file name such as "Guias_Deposito.json" still matches
            // "guias_deposito". A trailing slash leaves an empty last segment, which matches
            // nothing.
            var nomeSemExtensao = Path.GetFileNameWithoutExtension(segmentos[segmentos.Length - 1]);

            string descricao;
            // An unknown name falls through, and the whole original input is returned rather than
            // just its last segment.
            if (DescricoesEndPoint.TryGetValue(nomeSemExtensao, out descricao))
                return descricao;
            return endPointOuFicheiro;
        }

        /// <summary>
        /// Keys are matched ignoring case (OrdinalIgnoreCase). The four addnd_ keys for
        /// assiduidade, pessoas, tempos_servico and recibos equal the Description values of
        /// PessoalManager.EndPoint, and addnd_cessacao_funcoes equals the cessation endpoint name,
        /// so replies from those sends get these labels.
        /// </summary>
        private static readonly Dictionary<string, string> DescricoesEndPoint =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
            {
                {"guias_deposito", "Guias de Depósito"},
                {"requisicao_fundos", "Requisição de Fundos"},
                {"requisicao_fundos_det", "Detalhe da Requisição de Fundos"},
                {"addnd_pessoas", "Pessoas"},
                {"addnd_recibos", "Recibos"},
                {"addnd_assiduidade", "Assiduidade"},
                {"addnd_tempos_servico", "Tempos de Serviço"},
                {"addnd_cessacao_funcoes", "Cessação de Funções"}
            };


        /// <summary>
        /// JSON variant: posts jsonBody and reports success only when the reply yields non-null
        /// data and the status is exactly 200 OK.
        /// </summary>
        private Resultado<RespostaEnvio> EnviarFicheiro(string BaseUrl, string EndPoint,
            string UserName, string Password,
            string jsonBody, bool UsarWserver2003)
        {
            // Starts as a failure with an empty message; every return path below either keeps that
            // or overwrites it through SetValores.
            Resultado<RespostaEnvio> RetRespostaEnvio = new Resultado<RespostaEnvio>(string.Empty, string.Empty, HttpStatusCode.OK.ToString(), string.Empty, null, false);
            string msgErro = "";

            // A blank endpoint is rejected before any client is built; the message is then "Url
            // inválido: " followed by the blank value.
            if (string.IsNullOrWhiteSpace(EndPoint))
            {
                msgErro = "Url inválido: " + EndPoint;
                RetRespostaEnvio.Msg = msgErro;
                return RetRespostaEnvio;
            }

            var client = new RestClient(BaseUrl);
            var request = new RestRequest(EndPoint, Method.POST);
            // RestSharp timeouts are in milliseconds, so this allows about 16.7 minutes for the
            // reply.
            request.Timeout = 1000000;
            request.RequestFormat = DataFormat.Json;

            // Credentials travel as plain "username" and "password" headers, not as an
            // Authorization header.
            request.AddHeader("username", UserName);
            request.AddHeader("password", Password);

            // Added as a raw request-body parameter, the JSON string is sent exactly as given,
            // with content type application/json.
            request.AddParameter("application/json", jsonBody, ParameterType.RequestBody);

            var restResponse = client.Execute<RespostaEnvio>(request);

            string StatusDescription = "";
            string StatusCode = "";
            string MsgServidor = "";

            // With the flag set, the data RestSharp produced is replaced by what Utils.Deserialize
            // returns for the raw content, and every check below uses the replaced value.
            if (UsarWserver2003)
                restResponse.Data = Utils.Deserialize(restResponse, restResponse.Content);

            // Statuses 500, 501, 502, 503 and 504 get a Portuguese preamble listing likely
            // server-side causes. The preamble is only used in the null-data branch; when data is
            // present it is dropped.
            if (restResponse.StatusCode == HttpStatusCode.InternalServerError
                || restResponse.StatusCode == HttpStatusCode.NotImplemented
                || restResponse.StatusCode == HttpStatusCode.BadGateway
                || restResponse.StatusCode == HttpStatusCode.GatewayTimeout
                || restResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                MsgServidor = "Foi encontrado um erro no servidor. Causas possiveis:\r\n";
                MsgServidor += "Erro interno.\r\n";
                MsgServidor += "Serviço indisponivel.\r\n";
                MsgServidor += "O pedido não é suportado pelo servidor.\r\n";
                MsgServidor += "Mais detalhes sobre o erro:\r\n\r\n";
            }
            // With no usable data the message collects the preamble, RestSharp's error text, the
            // exception stack trace if any, the endpoint, the raw body, and the status description
            // and code. The send then fails.
            if (restResponse.Data == null)
            {
                StatusCode = restResponse.StatusCode.ToString();
                if (restResponse.StatusDescription != null)
                    StatusDescription = restResponse.StatusDescription;

                string Stack = "";
                if (restResponse.ErrorException != null)
                    Stack = restResponse.ErrorException.StackTrace;

                msgErro += MsgServidor;
                msgErro += "A resposta devolve nulo " + restResponse.ErrorMessage + "\r\n" + Stack + "\r\n" + "File/Endpoint:" + EndPoint;
                msgErro += "\r\n" + restResponse.Content;
                msgErro += "\r\nStatusDescription=" + StatusDescription + "\r\nStatusCode=" + StatusCode;
                RetRespostaEnvio.SetValores(msgErro, msgErro, StatusCode, StatusDescription, restResponse.Data, false);

                return RetRespostaEnvio;
            }


            // Each server message adds a block "<friendly name>, STATUS: <status description>"
            // followed by its text. Example: two messages from ".../addnd_recibos" give two blocks
            // headed "Recibos, STATUS: ...".
            if (restResponse.Data.messages != null)
            {
                foreach (var item in restResponse.Data.messages)
                {
                    msgErro += DescricaoAmigavelEndPoint(EndPoint) + ", STATUS: " + restResponse.StatusDescription + "\r\n" + item.msg + "\r\n";
                }

            }

            StatusCode = restResponse.StatusCode.ToString();
            if (restResponse.StatusDescription != null)
                StatusDescription = restResponse.StatusDescription;


            // Any code other than 200, including 201 or 204, counts as a failure. When the server
            // sent no messages, a generic text with the endpoint, description and code is used
            // instead.
            if (restResponse.StatusCode != HttpStatusCode.OK)
            {
                if (msgErro == "")
                    msgErro = "Erro: File/Endpoint:" + EndPoint + "\r\nStatusDescription=" + StatusDescription + "\r\nStatusCode=" + StatusCode;

                RetRespostaEnvio.SetValores(msgErro, "", StatusCode, StatusDescription, restResponse.Data, false);
                return RetRespostaEnvio;
            }

            // Success is true even when server messages were collected, and they are still
            // returned, so callers can get message text on a successful send.
            RetRespostaEnvio.SetValores(msgErro, "", StatusCode, StatusDescription, restResponse.Data, true);
            return RetRespostaEnvio;
        }


        /// <summary>
        /// File variant: same flow as the JSON overload, but the request carries the file at Path,
        /// and error texts name the file and its size instead of the endpoint.
        /// </summary>
        private Resultado<RespostaEnvio> EnviarFicheiro(string BaseUrl, string EndPoint,
            string UserName, string Password,
            string Path, string FileName, bool UsarWserver2003)
        {
            Resultado<RespostaEnvio> RetRespostaEnvio = new Resultado<RespostaEnvio>(string.Empty, string.Empty, HttpStatusCode.OK.ToString(), string.Empty, null, false);
            string msgErro = "";

            if (string.IsNullOrWhiteSpace(EndPoint))
            {
                msgErro = "Url inválido: " + EndPoint;
                RetRespostaEnvio.Msg = msgErro;
                return RetRespostaEnvio;
            }

            var client = new RestClient(BaseUrl);
            var request = new RestRequest(EndPoint, Method.POST);
            request.Timeout = 1000000;
            request.RequestFormat = DataFormat.Json;

            request.AddHeader("username", UserName);
            request.AddHeader("password", Password);

            // Null paths, paths with "../" or "..\" and missing files are refused before anything
            // is sent, and the caller gets "Invalid file path".
            if (Path == null || Path.Contains("../") || Path.Contains("..\\") || !File.Exists(Path))
            {
                msgErro = "Invalid file path";
                RetRespostaEnvio.Msg = msgErro;
                return RetRespostaEnvio;
            }

            // FileName is passed as the name argument of AddFile, and Path supplies the content.
            request.AddFile(FileName, Path);

            // The FileInfo is only used for the name and the length in error texts.
            var fd = new FileInfo(Path);

            var restResponse = client.Execute<RespostaEnvio>(request);

            string StatusDescription = "";
            string StatusCode = "";
            string MsgServidor = "";

            if (UsarWserver2003)
                restResponse.Data = Utils.Deserialize(restResponse, restResponse.Content);

            if (restResponse.StatusCode == HttpStatusCode.InternalServerError
                || restResponse.StatusCode == HttpStatusCode.NotImplemented
                || restResponse.StatusCode == HttpStatusCode.BadGateway
                || restResponse.StatusCode == HttpStatusCode.GatewayTimeout
                || restResponse.StatusCode == HttpStatusCode.ServiceUnavailable)
            {
                MsgServidor = "Foi encontrado um erro no servidor. Causas possiveis:\r\n";
                MsgServidor += "Erro interno.\r\n";
                MsgServidor += "Serviço indisponivel.\r\n";
                MsgServidor += "O pedido não é suportado pelo servidor.\r\n";
                MsgServidor += "Mais detalhes sobre o erro:\r\n\r\n";
            }

            // Same message build as the JSON variant, except that the endpoint is replaced by the
            // file name and its length in bytes.
            if (restResponse.Data == null)
            {
                StatusCode = restResponse.StatusCode.ToString();
                if (restResponse.StatusDescription != null)
                    StatusDescription = restResponse.StatusDescription;

                string Stack = "";
                if (restResponse.ErrorException != null)
                    Stack = restResponse.ErrorException.StackTrace;

                msgErro += MsgServidor;
                msgErro += "A resposta devolve nulo " + restResponse.ErrorMessage + "\r\n" + Stack + "\r\n" + "FileName:" + fd.Name + "\r\nFileSize:" + fd.Length + " bytes";
                msgErro += "\r\n" + restResponse.Content;
                msgErro += "\r\nStatusDescription=" + StatusDescription + "\r\nStatusCode=" + StatusCode;
                RetRespostaEnvio.SetValores(msgErro, msgErro, StatusCode, StatusDescription, restResponse.Data, false);

                return RetRespostaEnvio;
            }


            if (restResponse.Data.messages != null)
            {
                foreach (var item in restResponse.Data.messages)
                    msgErro += DescricaoAmigavelEndPoint(EndPoint) + ", STATUS: " + restResponse.StatusDescription + "\r\n" + item.msg + "\r\n";
            }

            StatusCode = restResponse.StatusCode.ToString();
            if (restResponse.StatusDescription != null)
                StatusDescription = restResponse.StatusDescription;


            if (restResponse.StatusCode != HttpStatusCode.OK)
            {
                // With no server messages the fallback names the file and its size, e.g. "Erro:
                // FileName:x.xml" then "FileSize:2048 bytes", followed by the description and the
                // code.
                if (msgErro == "")
                    msgErro = "Erro: FileName:" + fd.Name + "\r\nFileSize:" + fd.Length + " bytes\r\n" +
                              "StatusDescription=" + StatusDescription + "\r\nStatusCode=" + StatusCode;

                RetRespostaEnvio.SetValores(msgErro, "", StatusCode, StatusDescription, restResponse.Data, false);
                return RetRespostaEnvio;
            }

            RetRespostaEnvio.SetValores(msgErro, "", StatusCode, StatusDescription, restResponse.Data, true);
            return RetRespostaEnvio;
        }


        /// <summary>
        /// Msg is overwritten with the result's message on every call, possibly with an empty
        /// string. Cred must be non-null, because its UserName and Password are read directly.
        /// </summary>
        public bool EnviarFicheiro(string BaseUrl, string EndPoint, Credenciais Cred,
            string Path, string FileName, bool UsarWserver2003, ref string Msg)
        {
            Resultado<RespostaEnvio> retorno = EnviarFicheiro(BaseUrl, EndPoint, Cred.UserName, Cred.Password,
                Path, FileName, UsarWserver2003);

            Msg = retorno.Msg;
            return retorno.Success;
        }



        /// <summary>
        /// JSON counterpart of the wrapper above; jbody goes unchanged into the request body, and
        /// Msg and the return value are filled the same way.
        /// </summary>
        public bool EnviarFicheiro(string BaseUrl, string EndPoint, Credenciais Cred,
            string jbody, bool UsarWserver2003, ref string Msg)
        {
            Resultado<RespostaEnvio> retorno = EnviarFicheiro(BaseUrl, EndPoint, Cred.UserName, Cred.Password,
                jbody, UsarWserver2003);

            Msg = retorno.Msg;
            return retorno.Success;
        }
    }
}
