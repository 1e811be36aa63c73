/*
 * Client calls for the personnel program. It sends attendance, people, service-time, payslip and
 * cessation data as files or JSON, and reads or writes SEPA, teacher time-recovery, person and
 * overtime data. Each method first asks CredentialManager for the Pessoal credentials, for tests
 * or production, and returns an "invalid credentials" result when none come back. File and JSON
 * sends go through FileManager.EnviarFicheiro, which reduces replies to a bool and a message; the
 * JSON sends all pass through SetEnvio. Reads and the SEPA and overtime writes pass a key/value
 * dictionary, credentials included, to Utils.GETdados, POSTdados or POSTdadosV2 together with the
 * test flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using IgefeLIB.Models;
using ServiceStack;
using ServiceStack.Text;


namespace IgefeLIB.Services
{
    /// <summary>
    /// Holds no instance state: each method builds its own FileManager or dictionary, so calls do
    /// not depend on one another or on call order.
    /// </summary>
    public class PessoalManager
    {
        /// <summary>
        /// Envia o Ficheiro XML de Assiduidade
        /// </summary>
        /// <param name="Path">atenção ao caminho relativo, ex: ./ExeDir/ficheiro.xml </param>
        public bool EnviarAssiduidade(string Path, string FileName, ref string Msg)
        {
            // The four production file senders differ only in the EndPoint value. Each posts to
            // BaseUrlProducao_Old under "apex/igefe/addnd/" plus the enum's Description, with
            // production credentials; for example, Assiduidade gives
            // "apex/igefe/addnd/addnd_assiduidade".
            FileManager fm = new FileManager();
            bool usarServer2003 = false;

            var url = EndPointManager.BaseUrlProducao_Old;
            var endPoint = "apex/igefe/addnd/";

            // Passing false selects the production credentials; a null result stops the method
            // before any file check or request.
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            // FileManager checks Path with File.Exists, which resolves a relative path against the
            // process's current directory, not the executable's folder.
            return fm.EnviarFicheiro(url, 
                endPoint + Utils.GetEnumDescription(PessoalManager.EndPoint.Assiduidade),
                cred, Path, FileName, usarServer2003, ref Msg);
        }

        public bool EnviarAssiduidade(string json, ref string msg)
        {
            msg = "";
            // The JSON form targets the "ords" path on BaseUrlProducao through SetEnvio, not the
            // "apex" path on BaseUrlProducao_Old that the file form uses. msg is cleared here, but
            // SetEnvio also sets it on every path.
            return SetEnvio(json, "ords/igefe/addnd/addnd_assiduidade", ref msg);
        }

        /// <summary>
        /// Same flow as the file form of EnviarAssiduidade with the Pessoas value, giving
        /// "apex/igefe/addnd/addnd_pessoas".
        /// </summary>
        public bool EnviarPessoas(string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool usarServer2003 = false;

            var url = EndPointManager.BaseUrlProducao_Old;
            var endPoint = "apex/igefe/addnd/";

            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }
            return fm.EnviarFicheiro(url, 
                endPoint + Utils.GetEnumDescription(PessoalManager.EndPoint.Pessoas),
                cred, Path, FileName, usarServer2003, ref Msg);
        }



        public bool EnviarPessoas(string json, ref string msg)
        {
            msg = "";

            // Goes to the production "ords" endpoint for people; SetEnvio offers no test switch.
            return SetEnvio(json, "ords/igefe/addnd/addnd_pessoas", ref msg);
        }


        /// <summary>
        /// Same flow as the other production file senders; TemposServico maps to
        /// "addnd_tempos_servico".
        /// </summary>
        public bool EnviarTempoServico(string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool usarServer2003 = false;

            var url = EndPointManager.BaseUrlProducao_Old;

            var endPoint = "apex/igefe/addnd/";

            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }
            return fm.EnviarFicheiro(url, 
                endPoint + Utils.GetEnumDescription(PessoalManager.EndPoint.TemposServico),
                cred, Path, FileName, usarServer2003, ref Msg);
        }


        public bool EnviarTempoServico(string json, ref string msg)
        {
            msg = "";

            // Production "ords" endpoint for service time, sent through SetEnvio.
            return SetEnvio(json, "ords/igefe/addnd/addnd_tempos_servico", ref msg);
        }


        /// <summary>
        /// Same flow as the other production file senders; Recibos maps to "addnd_recibos".
        /// </summary>
        public bool EnviarRecibos(string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool usarServer2003 = false;

            var url = EndPointManager.BaseUrlProducao_Old;
            var endPoint = "apex/igefe/addnd/";

            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }
            return fm.EnviarFicheiro(url,
                endPoint + Utils.GetEnumDescription(PessoalManager.EndPoint.Recibos),
                cred, Path, FileName, usarServer2003, ref Msg);
        }


        public bool EnviarRecibos(string json, ref string msg)
        {
            msg = "";

            // Production "ords" endpoint for payslips, sent through SetEnvio.
            return SetEnvio(json, "ords/igefe/addnd/addnd_recibos", ref msg);
        }

        /// <summary>
        /// Test send for any EndPoint value: BaseUrlTestesNew with the "ords/igefe/addnd/" prefix
        /// and the test credentials (true). Example: Recibos gives
        /// "ords/igefe/addnd/addnd_recibos".
        /// </summary>
        public bool EnvioTestesFicheiro(PessoalManager.EndPoint Ep,
            string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool usarServer2003 = false;

            var url = EndPointManager.BaseUrlTestesNew;
            var endPoint = "ords/igefe/addnd/";

            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, true);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }
            return fm.EnviarFicheiro(url, 
                endPoint + Utils.GetEnumDescription(Ep),
                cred, Path, FileName, usarServer2003, ref Msg);
        }

        /// <summary>
        /// Second test route: BaseUrlFensavia with the "igefetest/" prefix, so Pessoas gives
        /// "igefetest/addnd_pessoas". usarServer2003 is set, so FileManager replaces the reply data
        /// with Utils.Deserialize's result before checking it.
        /// </summary>
        public bool EnvioTestesFicheiroServer2003(PessoalManager.EndPoint Ep,
            string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool usarServer2003 = true;

            var url = EndPointManager.BaseUrlFensavia;
            var endPoint = "igefetest/";

            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, true);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }
            return fm.EnviarFicheiro(url, 
                endPoint + Utils.GetEnumDescription(Ep), cred, Path, FileName, usarServer2003, ref Msg);
        }



        /// <summary>
        /// Posts the SEPA data to "ords/igefe/sepa/setFicheiroSepa" with only the credentials in
        /// the dictionary. Testes goes both to the credential lookup and to Utils.POSTdados.
        /// </summary>
        public Resultado<RespostaEnvio> SetFicheirosSEPA(DadosFicheiroSEPA Dados, bool Testes)
        {
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, Testes);
            if (cred == null)
                return new Resultado<RespostaEnvio> { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);

            return Utils.POSTdados("ords/igefe/sepa/setFicheiroSepa", Dados, Testes, dic);
        }


        /// <summary>
        /// Besides the credentials, the dictionary carries uo, ano, mes and n_req as plain integer
        /// text; for example, Mes 3 is sent as "3", with no leading zero.
        /// </summary>
        public Resultado<List<DadosSEPA>> GetSEPA(int UO, int Ano, int Mes, int numReq, bool Testes)
        {
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, Testes);
            if (cred == null)
                return new Resultado<List<DadosSEPA>> { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);
            dic.Add("uo", UO.ToString());
            dic.Add("ano", Ano.ToString());
            dic.Add("mes", Mes.ToString());
            dic.Add("n_req", numReq.ToString());

            return Utils.GETdados<List<DadosSEPA>>("ords/igefe/sepa/getSepa", Testes, dic);
        }


        /// <summary>
        /// Same as GetSEPA but without n_req, and aimed at the error-list endpoint "getSepaErros".
        /// </summary>
        public Resultado<List<DadosSEPAerros>> GetSEPAErros(int UO, int Ano, int Mes, bool Testes)
        {
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, Testes);
            if (cred == null)
                return new Resultado<List<DadosSEPAerros>> { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);
            dic.Add("uo", UO.ToString());
            dic.Add("ano", Ano.ToString());
            dic.Add("mes", Mes.ToString());

            return Utils.GETdados<List<DadosSEPAerros>>("ords/igefe/sepa/getSepaErros", Testes, dic);
        }


        /// <summary>
        /// Envia o Ficheiro de Cessação de funções
        /// </summary>
        /// <param name="Path">atenção ao caminho relativo, ex: ./ExeDir/ficheiro.xml </param>
        public bool EnviarCessacaoFuncoes(string Path, string FileName, bool EnvioParaEnderecoTestes, ref string Msg)
        {
            // Unlike the four production file senders, this one posts by default to
            // BaseUrlProducao under "ords/igefe/addnd/". The test flag switches to
            // BaseUrlTestesNew under "apex/igefe/addnd/". The endpoint name is a literal rather
            // than an EndPoint value.
            FileManager fm = new FileManager();
            bool usarServer2003 = false;

            var url = EndPointManager.BaseUrlProducao;
            var endPoint = "ords/igefe/addnd/";


            if (EnvioParaEnderecoTestes)
            {
                url = EndPointManager.BaseUrlTestesNew;
                endPoint = "apex/igefe/addnd/";
            }

            // The test credentials go with the test address, the production ones with production.
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, EnvioParaEnderecoTestes);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }
            return fm.EnviarFicheiro(url, endPoint + "addnd_cessacao_funcoes",
                cred, Path, FileName, usarServer2003, ref Msg);
        }

        /// <summary>
        /// Envia os dados de Cessação de funções
        /// </summary>
        /// <param name="json">dados em formato json</param>
        public bool EnviarCessacaoFuncoes(string json, ref string msg)
        {
            msg = "";

            // SetEnvio always uses production, so this JSON form has no way to reach a test
            // address.
            return SetEnvio(json, "ords/igefe/addnd/addnd_cessacao_funcoes", ref msg);
        }

        /// <summary>
        /// Endpoint - addnd/addnd_docentes_recuperacao
        /// Retorna os docentes objeto de recuperação de tempo. 
        /// O request tem a chave para a tabela addnd_docentes_recuperacao para devolver os valores pedidos.
        /// </summary>
        /// <param name="ano">ano letivo</param>
        /// <param name="nif_pes">nif da pessoa</param>
        /// <param name="testes">testes ou produção</param>
        public Resultado<DocenteRecupTempo> GetDocentesRecuperacaoTempo(string UO, int nif, int ano, int nif_pes,
            bool testes)
        {
            // Besides the program credentials, the lookup key is sent as uo, ano, nif and nif_pes,
            // and the reply is one DocenteRecupTempo, not a list.
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, testes);
            if (cred == null)
                return new Resultado<DocenteRecupTempo> { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);
            dic.Add("uo", UO);
            dic.Add("ano", ano.ToString());
            dic.Add("nif", nif.ToString());
            dic.Add("nif_pes", nif_pes.ToString());

            return Utils.GETdados<DocenteRecupTempo>("ords/igefe/addnd/addnd_docentes_recuperacao", testes, dic);
        }

        public Resultado<DadosPessoa> GetDadosPessoa(string UO, int nifpessoa,
            string utz_igefe, string pwd_igefe,
            bool testes)
        {
            // Two credential pairs are sent: the program's username and password, and the caller's
            // utz_igefe and pwd_igefe under their own keys.
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, testes);
            if (cred == null)
                return new Resultado<DadosPessoa> { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);
            dic.Add("uo", UO);
            dic.Add("nif_pes", nifpessoa.ToString());
            dic.Add("utz_igefe", utz_igefe);
            dic.Add("pwd_igefe", pwd_igefe);

            return Utils.GETdados<DadosPessoa>("ords/igefe/addnd/get_pessoa", testes, dic);
        }


        /// <summary>
        /// /ords/igefe/sync/get_val_horas_extra?uo=...&amp;nif_uo=...&amp;mes=...&amp;ano=...&amp;nif=...
        /// As datas(ano e mês) são opcionais na consulta. Caso sejam omitidos devolverá todos os devedores.
        /// </summary>
        public Resultado<List<ValHorasExtra.Dados>> GetValHorasExtra(string UO,
            int nif_uo,
            int? ano,
            int? mes,
            int? nif,
            bool testes)
        {
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, testes);
            if (cred == null)
                return new Resultado<List<ValHorasExtra.Dados>>
                { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);
            dic.Add("uo", UO);
            dic.Add("nif_uo", nif_uo.ToString());
            // Optional filters are added only when they have a value, so an omitted filter is
            // absent from the dictionary rather than sent empty. Example: ano 2023, mes null and
            // nif null send only username, password, uo, nif_uo and ano.
            if (nif.HasValue)
            {
                dic.Add("nif", nif.Value.ToString());
            }

            if (mes.HasValue)
            {
                dic.Add("mes", mes.Value.ToString());
            }

            if (ano.HasValue)
            {
                dic.Add("ano", ano.Value.ToString());
            }

            return Utils.GETdados<List<ValHorasExtra.Dados>>("ords/igefe/sync/get_val_horas_extra", testes, dic);
        }


        /// <summary>
        /// Shared by every JSON send. It always uses the production base URL and the production
        /// credentials, with usarWserver2003 false, and msg is overwritten on every path.
        /// </summary>
        private bool SetEnvio(string json, string endpoint, ref string msg)
        {
            FileManager fm = new FileManager();
            var url = EndPointManager.BaseUrlProducao;

            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, false);
            if (cred == null)
            {
                msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(url, endpoint, cred, json, false, ref msg);
        }


        /// <summary>
        /// Each Description string is appended to a base path to form the endpoint, so changing one
        /// changes the URL. The strings also match keys in FileManager's readable-name table, which
        /// labels reply messages; for example, "addnd_tempos_servico" shows as "Tempos de Serviço".
        /// </summary>
        public enum EndPoint
        {
            [Description("addnd_assiduidade")] Assiduidade,
            [Description("addnd_pessoas")] Pessoas,
            [Description("addnd_tempos_servico")] TemposServico,
            [Description("addnd_recibos")] Recibos
        }

        /// <summary>
        /// Movimentos deram origem a programação
        /// </summary>
        public Resultado<ConsultaHorasExtra> GetHorasExtraordinarias(string UO,
            int nif_uo, int anoLetivo, string est_hor, int nif_func, bool testes)
        {
            // The uo, nif_uo, nif_func and est_hor values are sent as given, while the school year
            // is sent as ano_let after conversion by Utils.GetAnoLetivoFormatoYYYY.
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, testes);
            if (cred == null)
                return new Resultado<ConsultaHorasExtra>
                { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);
            dic.Add("uo", UO);
            dic.Add("nif_uo", nif_uo.ToString());
            dic.Add("nif_func", nif_func.ToString());
            dic.Add("est_hor", est_hor);
            dic.Add("ano_let", Utils.GetAnoLetivoFormatoYYYY(anoLetivo));


            return Utils.GETdados<ConsultaHorasExtra>("ords/igefe/sync/get_horas_extra", testes, dic);
        }

        /// <summary>
        /// Write counterpart of the overtime query. It posts dados to "ords/igefe/sync/horas_extra"
        /// through POSTdadosV2, which returns a result typed to RespostaEnvioHorario, with only the
        /// credentials in the dictionary.
        /// </summary>
        public Resultado<RespostaEnvioHorario> SetHorasExtraordinarias(
            HorasExtra dados, bool testes)
        {
            Credenciais cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, testes);
            if (cred == null)
                return new Resultado<RespostaEnvioHorario> { Msg = "As credenciais são inválidas" };


            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add("username", cred.UserName);
            dic.Add("password", cred.Password);

            return Utils.POSTdadosV2<RespostaEnvioHorario>("ords/igefe/sync/horas_extra", dados, testes, dic);
        }
    }
}
