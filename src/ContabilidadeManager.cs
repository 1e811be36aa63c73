/*
 * Sends accounting data to the remote service and reads control and reference data back from it.
 * Each public method first gets Contabilidade credentials from CredentialManager. When none are
 * found, it stops with an "invalid credentials" message or result before any network call.
 * Otherwise it hands a fixed relative path to one of three transports: FileManager.EnviarFicheiro
 * (through SetEnvio for JSON sends), Utils.GETdados for reads, or Utils.POSTdadosV1 for object
 * posts. The bool and list methods report failures through a ref message string, while the
 * Resultado-returning ones carry the message inside the result. Some methods take a flag that
 * chooses production or test; the others are fixed to production.
 */
using IgefeLIB.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using static IgefeLIB.Models.Credenciais;

namespace IgefeLIB.Services
{
    /// <summary>
    /// Holds no state: every call builds its own FileManager, credential lookup and parameter
    /// dictionary, so nothing carries over between calls on the same instance.
    /// </summary>
    public class ContabilidadeManager
    {
        #region enums

        /// <summary>
        /// Each member's Description is read by Utils.GetEnumDescription to form part of a URL
        /// path. ConsultaOrcamentoAtribuido prefixes it with apex/igefe/ and EnvioTestesFicheiro
        /// with ords/igefe/sync/, so editing a description moves those requests.
        /// </summary>
        public enum EndPoint
        {
            [Description("controloorcamental/setPropostaOrcamento")]
            ControloOrcamentalPropostaOrcamento,
            [Description("controloorcamental/setPropostaOrcamentoAux")]
            ControloOrcamentalPropostaOrcamentoAux,
            [Description("controloorcamental/getOrcamentoAtribuido")]
            ControloOrcamentalConsultaOrcamentoAtribuido
        }
        #endregion enums


        /// <summary>
        /// Transforma o json em ficheiro e envia para o endpoint
        /// </summary>
        private bool SetEnvio(string json, string endpoint, ref string msg)
        {
            // Shared path for the JSON sends: it always uses the production base URL and the
            // non-test Contabilidade credentials, so no method routed through here can reach the
            // test server.
            FileManager fileManager = new FileManager();
            var url = EndPointManager.BaseUrlProducao;

            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: false);
            // A missing credential entry ends the send here with false and a message, before
            // EnviarFicheiro is called.
            if (credenciais == null)
            {
                msg = "As credenciais são inválidas";
                return false;
            }

            // The endpoint string is passed unchanged, so each caller supplies the whole relative
            // path. The sync wrappers pass sync/..., while others include an apex/igefe/ or
            // ords/igefe/ prefix. The result and any message come straight from EnviarFicheiro.
            return fileManager.EnviarFicheiro(url, endpoint, credenciais, json, false, ref msg);
        }

        /// <summary>
        /// Like every Enviar* wrapper below, it clears msg first so text from an earlier call is
        /// not handed back unless this send writes a new message. The wrappers differ only in the
        /// sync path they name.
        /// </summary>
        public bool EnviarRequisicaoFundos(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/requisicao_fundos", ref msg);
        }

        public bool EnviarGuiasDeposito(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/guias_deposito", ref msg);
        }

        public bool EnviarObrigacoesPorPagar(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/obrigacoes_por_pagar", ref msg);
        }

        public bool EnviarRecLiqCobrar(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/receitas_liq_p_cobrar", ref msg);
        }

        public bool EnviarPagamentosAtraso(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/pagamentos_atraso", ref msg);
        }

        public bool EnviarFundosDisponiveis(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/fundos_disponiveis", ref msg);
        }


        /// <summary>
        /// The three balance sends share the sync/bal_ prefix and differ only in the suffix:
        /// orcamental, financeiro or analitico.
        /// </summary>
        public bool EnviarBalOrcamental(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/bal_orcamental", ref msg);
        }

        public bool EnviarBalFinanceiro(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/bal_financeiro", ref msg);
        }

        public bool EnviarBalAnalitico(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/bal_analitico", ref msg);
        }

        public bool EnviarMovimentos(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "sync/movimentos", ref msg);
        }

        /// <summary>
        /// Test-only file send: it uses the test credentials and the test base URL, and passes Path
        /// and FileName to the EnviarFicheiro overload that takes them instead of a JSON string.
        /// Msg is not cleared before the call.
        /// </summary>
        public bool EnvioTestesFicheiro(EndPoint Ep, string Path, string FileName, ref string Msg)
        {
            FileManager fileManager = new FileManager();

            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: true);
            if (credenciais == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            var url = EndPointManager.BaseUrlTestesNew;
            var endPoint = "ords/igefe/sync/";

            // Example: Ep = ControloOrcamentalPropostaOrcamentoAux gives
            // ords/igefe/sync/controloorcamental/setPropostaOrcamentoAux, relative to the test
            // base URL.
            return fileManager.EnviarFicheiro(url, endPoint + Utils.GetEnumDescription(Ep), credenciais, Path, FileName, false, ref Msg);
        }

        /// <summary>
        /// Production send through SetEnvio. The path equals the
        /// ControloOrcamentalPropostaOrcamento description with an apex/igefe/ prefix, but it is
        /// written out here rather than read from the enum.
        /// </summary>
        public bool EnvioPropostaOrcamento(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "apex/igefe/controloorcamental/setPropostaOrcamento", ref msg);
        }

        /// <summary>
        /// Same route as EnvioPropostaOrcamento, pointing at the auxiliary proposal path.
        /// </summary>
        public bool EnvioPropostaOrcamentoAuxiliar(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "apex/igefe/controloorcamental/setPropostaOrcamentoAux", ref msg);
        }

        /// <summary>
        /// Vai FAZER o get ao orçamento atribuido
        /// </summary>
        public List<OrcamentoAtribuido> ConsultaOrcamentoAtribuido(int ano, string uo, bool Producao, ref string Msg)
        {
            // Producao is inverted into the test flag here and again for GETdados, so Producao =
            // true selects the non-test credentials and a non-test request, and the two always
            // agree.
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: !Producao);
            if (credenciais == null)
            {
                Msg = "As credenciais são inválidas";
                return null;
            }

            // Resolves to apex/igefe/controloorcamental/getOrcamentoAtribuido.
            var endPoint = "apex/igefe/" + Utils.GetEnumDescription(EndPoint.ControloOrcamentalConsultaOrcamentoAtribuido);

            // Username and password travel in the same dictionary as the query values; ano is sent
            // as plain decimal text and uo exactly as given.
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("ano", ano.ToString());
            parametros.Add("uo", uo);

            var resp = Utils.GETdados<List<OrcamentoAtribuido>>(endPoint, !Producao, parametros);

            // Msg is overwritten with the response message whatever the outcome, and the list is
            // returned as the response holds it; only a credential failure returns null before any
            // request is made.
            Msg = resp.Msg;

            return resp.Dados;
        }

        /// <summary>
        /// Vai buscar o estado de pedidos de exceção ao bloqueio de executar o mes sem ter o mes anterior feito
        /// </summary>
        public List<RespostaPedExBloqMes> PedidoExcepcaoFechoMes(int UO, string Nif, int Ano, int Mes, string Tipo, string Subtipo, ref string Msg)
        {
            // Fixed to production credentials and server; this call has no test switch.
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: false);
            if (credenciais == null)
            {
                Msg = "As credenciais são inválidas";
                return null;
            }
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            // UO and Mes are sent without padding, so Mes = 3 becomes "3". This differs from
            // GetRequisicoesPagas, which pads the month.
            parametros.Add("uo", UO.ToString());
            parametros.Add("nif", Nif);
            parametros.Add("ano", Ano.ToString());
            parametros.Add("mes", Mes.ToString());
            parametros.Add("tipo", Tipo);
            parametros.Add("sub_tipo", Subtipo);

            var endPoint = "apex/igefe/controloorcamental/getExcecaoEncerramento";
            var GetResponse = Utils.GETdados<List<RespostaPedExBloqMes>>(endPoint, false, parametros);

            Msg = GetResponse.Msg;

            return GetResponse.Dados;
        }

        public RequisicoesPagas GetRequisicoesPagas(string UO, int Ano, int Mes, string NIF, ref string Msg)
        {
            // Production only; UO is a string here and is sent exactly as passed.
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: false);
            if (credenciais == null)
            {
                Msg = "As credenciais são inválidas";
                return null;
            }
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("uo", UO);
            parametros.Add("nif", NIF);
            parametros.Add("ano", Ano.ToString());
            // The month is padded to two digits: 3 becomes "03" and 11 stays "11". PadLeft leaves
            // values of three or more digits unchanged.
            parametros.Add("mes", Mes.ToString().PadLeft(2,'0'));

            var endPoint = "apex/igefe/requisicoes/getReqPagas";
            var GetResponse = Utils.GETdados<RequisicoesPagas>(endPoint, false, parametros);

            Msg = GetResponse.Msg;

            return GetResponse.Dados;
        }

        /// <summary>
        /// Returns the Resultado from GETdados directly, so status and message reach the caller
        /// without the ref-string pattern; Testes selects both the credentials and the server.
        /// </summary>
        public Resultado<PedidosCompromissos> GetPedidosCompromissos(string UO, string AnoLetivoFormatoYYYY, string NIF, bool Testes, bool SincronizacaoCompleta)
        {
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: Testes);
            if (credenciais == null)
            {
                var Msg = "As credenciais são inválidas";
                // On missing credentials it builds a failed Resultado carrying the Unauthorized
                // status name and no data, shaped like a rejected request.
                return new Resultado<PedidosCompromissos>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(),"", null, false);
            }
            var endPoint = "ords/igefe/manuais/getPedidosCompromissoEscola";
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("cod_uo", UO);
            parametros.Add("nif", NIF);
            parametros.Add("id_ano_letivo", AnoLetivoFormatoYYYY);
            // Sinc_completa is added only for a full sync; for any other sync the key is absent
            // rather than set to another value.
            if (SincronizacaoCompleta)
                parametros.Add("Sinc_completa", "S");

            return Utils.GETdados<PedidosCompromissos>(endPoint, Testes, parametros);
        }

        /// <summary>
        /// Posts the Compromissos object. Testes picks both the credential set and the base URL,
        /// and that URL is passed explicitly to POSTdadosV1 rather than chosen from a flag as
        /// GETdados does.
        /// </summary>
        public Resultado<RespostaEnvio> EnvioCompromissos(string UO, string AnoLetivoFormatoYYYY, string NIF, EnvioCompromisso Compromissos, bool Testes)
        {
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: Testes);
            if (credenciais == null)
            {
                // This failure result sets only Msg; its other members keep their defaults, unlike
                // the constructor-built failures in the GET methods.
                return new Resultado<RespostaEnvio>
                {
                    Msg = "As credenciais são inválidas"
                };
            }
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);

            var baseUrl = EndPointManager.BaseUrlProducao;
            if (Testes)
                baseUrl = EndPointManager.BaseUrlTestesNew;

            var endPoint = "ords/igefe/manuais/setNumeroCompromissoUO";
            return Utils.POSTdadosV1(baseUrl, endPoint, Compromissos, parametros);
        }

        /// <summary>
        /// Production send through SetEnvio. Unlike EnviarRequisicaoFundos, this path carries the
        /// ords/igefe/ prefix itself.
        /// </summary>
        public bool EnviarRequisicaoFundosDetalhes(string json, ref string msg)
        {
            msg = "";
            return SetEnvio(json, "ords/igefe/sync/requisicao_fundos_det", ref msg);
        }

        /// <summary>
        /// Same shape as EnvioCompromissos, posting the reconciliation object to the sync
        /// reconciliation path.
        /// </summary>
        public Resultado<RespostaEnvio> EnviaReconciliacaoBancaria(ReconcBancaria Dados, bool EnvioParaTestes)
        {
            // EnvioParaTestes picks both the credential set and the base URL.
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: EnvioParaTestes);
            if (credenciais == null)
            {
                return new Resultado<RespostaEnvio>
                {
                    Msg = "As credenciais são inválidas"
                };
            }
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);

            var baseUrl = EndPointManager.BaseUrlProducao;
            if (EnvioParaTestes)
                baseUrl = EndPointManager.BaseUrlTestesNew;

            var endPoint = "ords/igefe/sync/reconciliacao_bancaria";
            return Utils.POSTdadosV1(baseUrl, endPoint, Dados, parametros);
        }

        /// <summary>
        /// Production only. ano and nif are sent as decimal text, while UO and n_doc are sent as
        /// given.
        /// </summary>
        public Resultado<DocumentoReceita> GetDocumentoReceita(string UO, int ano, int nif, string n_doc)
        {
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, Testes: false);
            if (credenciais == null)
            {
                string Msg = "As credenciais são inválidas";
                return new Resultado<DocumentoReceita>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(), "", null, false);
            }
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("uo", UO);
            parametros.Add("nif", nif.ToString());
            parametros.Add("ano", ano.ToString());
            parametros.Add("n_doc", n_doc);

            var endPoint = "ords/igefe/sync/get_doc_receita";
            return Utils.GETdados<DocumentoReceita>(endPoint, false, parametros);
        }

        public Resultado<DadosDisponibilidades> GetDisponibilidades(string uo, int ano, int mes, int NIF, ModuloDisponibilidades modulo, bool testes)
        {
            // ERedes is mapped to ACD before anything else, so a request for ERedes goes out as
            // modulo=ACD and cannot be told apart from one for ACD.
            if (modulo == ModuloDisponibilidades.ERedes)
                modulo = ModuloDisponibilidades.ACD;

            // testes is passed positionally here and again to GETdados, so the credentials and the
            // server stay in step.
            Credenciais credenciais = CredentialManager.GetCredencialPrograma(Programa.Contabilidade, testes);
            if (credenciais == null)
            {
                string Msg = "As credenciais são inválidas";
                return new Resultado<DadosDisponibilidades>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(), "", null, false);
            }
            var endPoint = "ords/igefe/sync/get_disponibilidades";
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("uo", uo);
            parametros.Add("nif", NIF.ToString());
            parametros.Add("ano", ano.ToString());
            parametros.Add("mes", mes.ToString());
            if (modulo != ModuloDisponibilidades.TODOS)
                parametros.Add("modulo", modulo.ToString());
            else
                parametros.Add("modulo", "");

            return Utils.GETdados<DadosDisponibilidades>(endPoint, testes, parametros);
        }

        /// <summary>
        /// This and the reads below it take credentials from GetCredencialBaseService, which
        /// ignores testes, so the same credentials go to whichever server testes selects in
        /// GETdados.
        /// </summary>
        public Resultado<ClassificadorEconomicoResponse> GetClassificadoresEconomicos(int ano, bool testes, int page, int pageSize)
        {
            Credenciais credenciais = CredentialManager.GetCredencialBaseService(Programa.Contabilidade);
            if (credenciais == null)
            {
                string Msg = "As credenciais são inválidas";
                return new Resultado<ClassificadorEconomicoResponse>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(), "", null, false);
            }
            var endPoint = "ords/igefe/adm/get_class_econ";
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("ano", ano.ToString());
            // page and page_size are not range-checked, so zero or negative values are sent as
            // written.
            parametros.Add("page", page.ToString());
            parametros.Add("page_size", pageSize.ToString());

            return Utils.GETdados<ClassificadorEconomicoResponse>(endPoint, testes, parametros);
        }

        public Resultado<FonteFinanciamentoResponse> GetFontesFinanciamento(DateTime? data, bool testes, int page, int pageSize)
        {
            Credenciais credenciais = CredentialManager.GetCredencialBaseService(Programa.Contabilidade);
            if (credenciais == null)
            {
                string Msg = "As credenciais são inválidas";
                return new Resultado<FonteFinanciamentoResponse>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(), "", null, false);
            }
            var endPoint = "ords/igefe/adm/get_fontes_finan";
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            // With a null data the data_tabela key is left out. Otherwise it is written with a
            // two-digit day, a two-digit month and a four-digit year, joined by hyphens.
            if (data.HasValue)
                parametros.Add("data_tabela", data.Value.ToString("dd-MM-yyyy"));
            parametros.Add("page", page.ToString());
            parametros.Add("page_size", pageSize.ToString());

            return Utils.GETdados<FonteFinanciamentoResponse>(endPoint, testes, parametros);
        }

        public Resultado<AtividadeResponse> GetAtividades(DateTime? data, bool testes, int page, int pageSize)
        {
            Credenciais credenciais = CredentialManager.GetCredencialBaseService(Programa.Contabilidade);
            if (credenciais == null)
            {
                string Msg = "As credenciais são inválidas";
                return new Resultado<AtividadeResponse>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(), "", null, false);
            }
            var endPoint = "ords/igefe/adm/get_atividades";
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            // Same date rule as GetFontesFinanciamento: left out when null, otherwise
            // day-month-year.
            if (data.HasValue)
                parametros.Add("data_tabela", data.Value.ToString("dd-MM-yyyy"));
            parametros.Add("page", page.ToString());
            parametros.Add("page_size", pageSize.ToString());

            return Utils.GETdados<AtividadeResponse>(endPoint, testes, parametros);
        }

        /// <summary>
        /// Unlike the two reads above, this and GetProgramasMedidas take no date filter, only
        /// paging.
        /// </summary>
        public Resultado<AcaoResponse> GetAcoes(bool testes, int page, int pageSize)
        {
            Credenciais credenciais = CredentialManager.GetCredencialBaseService(Programa.Contabilidade);
            if (credenciais == null)
            {
                string Msg = "As credenciais são inválidas";
                return new Resultado<AcaoResponse>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(), "", null, false);
            }
            var endPoint = "ords/igefe/adm/get_acoes";
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("page", page.ToString());
            parametros.Add("page_size", pageSize.ToString());

            return Utils.GETdados<AcaoResponse>(endPoint, testes, parametros);
        }

        public Resultado<ProgramaMedidaResponse> GetProgramasMedidas(bool testes, int page, int pageSize)
        {
            Credenciais credenciais = CredentialManager.GetCredencialBaseService(Programa.Contabilidade);
            if (credenciais == null)
            {
                string Msg = "As credenciais são inválidas";
                return new Resultado<ProgramaMedidaResponse>(Msg, Msg, HttpStatusCode.Unauthorized.ToString(), "", null, false);
            }
            var endPoint = "ords/igefe/adm/get_programa_medidas";
            Dictionary<string, string> parametros = new Dictionary<string, string>();
            parametros.Add("username", credenciais.UserName);
            parametros.Add("password", credenciais.Password);
            parametros.Add("page", page.ToString());
            parametros.Add("page_size", pageSize.ToString());

            return Utils.GETdados<ProgramaMedidaResponse>(endPoint, testes, parametros);
        }
    }
}
