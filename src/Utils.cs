using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Reflection;
using IgefeLIB.Models;
using RestSharp;

namespace IgefeLIB.Services
{
    /// <summary>
    /// Helpers shared by the managers: environment checks, enum descriptions, and the GET and POST
    /// requests that send every entry of parametros, credentials included, in the query string.
    /// </summary>
    public static class Utils
    {
        public static bool IsWindowsServer2003()
        {
            // Windows Server 2003 reports itself as Windows NT 5.2.
            var os = Environment.OSVersion;
            return os.Platform == PlatformID.Win32NT && os.Version.Major == 5 && os.Version.Minor == 2;
        }

        /// <summary>
        /// The member's Description text, or its name when it has none.
        /// </summary>
        public static string GetEnumDescription(Enum valor)
        {
            FieldInfo campo = valor.GetType().GetField(valor.ToString());
            DescriptionAttribute descricao = campo?.GetCustomAttribute<DescriptionAttribute>();

            return descricao != null ? descricao.Description : valor.ToString();
        }

        /// <summary>
        /// The school year that starts in the given year: 2023 gives "2023/2024".
        /// </summary>
        public static string GetAnoLetivoFormatoYYYY(int ano)
        {
            return ano + "/" + (ano + 1);
        }

        /// <summary>
        /// Parses the reply again whatever its content type. Empty content keeps what RestSharp
        /// deserialized; content that does not parse gives null.
        /// </summary>
        public static RespostaEnvio Deserialize(IRestResponse<RespostaEnvio> response, string content)
        {
            if (string.IsNullOrEmpty(content))
                return response.Data;

            try
            {
                return ServiceStack.Text.JsonSerializer.DeserializeFromString<RespostaEnvio>(content);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static Resultado<T> GETdados<T>(string endPoint, bool testes, Dictionary<string, string> parametros)
        {
            return Pedido<T>(BaseUrl(testes), endPoint, Method.GET, parametros, null, null);
        }

        public static Resultado<RespostaEnvio> POSTdados(string endPoint, object dados, bool testes, Dictionary<string, string> parametros)
        {
            return Pedido<RespostaEnvio>(BaseUrl(testes), endPoint, Method.POST, parametros, dados, null);
        }

        public static Resultado<RespostaEnvio> POSTdadosV1(string baseUrl, string endPoint, object dados, Dictionary<string, string> parametros)
        {
            return Pedido<RespostaEnvio>(baseUrl, endPoint, Method.POST, parametros, dados, null);
        }

        public static Resultado<T> POSTdadosV2<T>(string endPoint, object dados, bool testes, Dictionary<string, string> parametros)
        {
            return Pedido<T>(BaseUrl(testes), endPoint, Method.POST, parametros, dados, null);
        }

        /// <summary>
        /// The json text is sent unchanged as the body.
        /// </summary>
        public static Resultado<T> POSTdadosV3<T>(string endPoint, string json, bool testes, Dictionary<string, string> parametros)
        {
            return Pedido<T>(BaseUrl(testes), endPoint, Method.POST, parametros, null, json);
        }

        private static string BaseUrl(bool testes)
        {
            return testes ? EndPointManager.BaseUrlTestesNew : EndPointManager.BaseUrlProducao;
        }

        /// <summary>
        /// Dados is the deserialized body whatever the status, so callers can read the server's
        /// messages on failure. Success needs status 200 and a non-null body.
        /// </summary>
        private static Resultado<T> Pedido<T>(string baseUrl, string endPoint, Method metodo,
            Dictionary<string, string> parametros, object dados, string json)
        {
            var client = new RestClient(baseUrl);
            var request = new RestRequest(endPoint, metodo);
            request.Timeout = 1000000;
            request.RequestFormat = DataFormat.Json;

            foreach (var parametro in parametros)
                request.AddQueryParameter(parametro.Key, parametro.Value);

            if (json != null)
                request.AddParameter("application/json", json, ParameterType.RequestBody);
            else if (dados != null)
                request.AddJsonBody(dados);

            var restResponse = client.Execute<T>(request);

            string StatusCode = restResponse.StatusCode.ToString();
            string StatusDescription = restResponse.StatusDescription ?? "";
            bool sucesso = restResponse.StatusCode == HttpStatusCode.OK && restResponse.Data != null;

            string msgErro = "";
            if (!sucesso)
                msgErro = "Erro: Endpoint:" + endPoint + "\r\nStatusDescription=" + StatusDescription +
                          "\r\nStatusCode=" + StatusCode + "\r\n" + restResponse.ErrorMessage + "\r\n" + restResponse.Content;

            return new Resultado<T>(msgErro, msgErro, StatusCode, StatusDescription, restResponse.Data, sucesso);
        }
    }
}
