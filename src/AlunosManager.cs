/*
 * Sends school data (curricular plans, classes, students, teachers, enrolments, lessons,
 * calendars, assessment instruments and schedules) to a remote service, and reads approved classes
 * back from it. Before any request, the methods fetch the Alunos program credentials through
 * CredentialManager, and they stop with an "invalid credentials" message when none come back. The
 * upload methods in the first region build a URL from a base address and a prefix, both chosen by
 * whether the host is Windows Server 2003, and then hand a file or a JSON string to FileManager.
 * The data methods post through the Utils helpers, sending the user name and password as
 * parameters, and turn the server's messages into text in Resultado.Msg. Several of them overwrite
 * the shared static EndPointManager.BaseUrlTestesNew before sending, and the test upload later
 * reads that value.
 */
using IgefeLIB.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace IgefeLIB.Services
{
    /// <summary>
    /// Holds no fields. Each call builds its own FileManager and fetches credentials afresh, so the
    /// only state that carries between calls is the static EndPointManager values.
    /// </summary>
    public class AlunosManager
    {
        /// <summary>
        /// The Description text of each value is read by Utils.GetEnumDescription and becomes the
        /// last URL segment. Renaming a value changes nothing on the wire, but changing a
        /// Description changes the address that is called.
        /// </summary>
        public enum EndPoint
        {
            [Description("planos_curriculares")] PlanosCurriculares,
            [Description("turmas")] Turmas,
            [Description("alunos")] Alunos,
            [Description("professores")] Professores
        }

        #region Planos curriculares Professores Turmas Alunos

        /// <summary>
        /// Uploads the file FileName from folder Path to the curricular-plans endpoint and returns
        /// FileManager's success flag, with any failure text coming back through Msg. The file and
        /// JSON pairs below repeat this sequence and differ only in the endpoint segment.
        /// </summary>
        public bool EnviarPlanosCurriculares(string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            // The host OS decides both the base URL and the path prefix, and the same flag is
            // passed on to FileManager so the send itself can take its Server 2003 branch.
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            // Example: on a host that is not Server 2003, EndPoint.Turmas gives the relative
            // address "ords/igefe/ent/turmas". On Server 2003 it gives "igefe/turmas".
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            // The second argument is the flag that the data methods pass as testes. Here it is
            // fixed to false, so these uploads never ask for the test credentials, whichever base
            // URL was chosen.
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            // With no credentials nothing is sent: Msg gets the fixed message and the method
            // returns false instead of throwing.
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            // Path and FileName are handed on untouched, and FileManager's file-based overload
            // reads and sends them.
            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.PlanosCurriculares), cred, Path, FileName, serv2003, ref Msg);
        }

        /// <summary>
        /// Same URL and credential steps as the file version, but the payload string goes to
        /// FileManager's JSON overload instead of a file on disk.
        /// </summary>
        public bool EnviarPlanosCurriculares(string json, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.PlanosCurriculares), cred, json, serv2003, ref Msg);
        }

        /// <summary>
        /// Despite the name also mentioning rooms, the endpoint segment used here is "turmas".
        /// </summary>
        public bool EnviarTurmasSalas(string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.Turmas), cred, Path, FileName, serv2003, ref Msg);
        }

        public bool EnviarTurmasSalas(string json, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.Turmas), cred, json, serv2003, ref Msg);
        }

        /// <summary>
        /// Students endpoint, following the same sequence as the curricular-plans upload.
        /// </summary>
        public bool EnviarAlunos(string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.Alunos), cred, Path, FileName, serv2003, ref Msg);
        }

        public bool EnviarAlunos(string json, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.Alunos), cred, json, serv2003, ref Msg);
        }

        /// <summary>
        /// Teachers endpoint, following the same sequence as the curricular-plans upload.
        /// </summary>
        public bool EnviarProfessores(string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.Professores), cred, Path, FileName, serv2003, ref Msg);
        }

        public bool EnviarProfessores(string json, ref string Msg)
        {
            FileManager fm = new FileManager();
            bool serv2003 = Utils.IsWindowsServer2003();

            var bUrl = !serv2003 ? EndPointManager.BaseUrlProducao : EndPointManager.BaseUrlFensavia;
            var path = !serv2003 ? @"ords/igefe/ent/" : @"igefe/";

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(EndPoint.Professores), cred, json, serv2003, ref Msg);
        }
        #endregion

        #region testes
        /// <summary>
        /// Unlike the uploads above, this asks for test credentials (true), ignores the host OS,
        /// always uses the ords/igefe/ent/ prefix and passes false as the Server 2003 flag. The
        /// endpoint comes from Ep, so this one method covers all four enum values.
        /// </summary>
        public bool EnvioTestesFicheiro(EndPoint Ep, string Path, string FileName, ref string Msg)
        {
            FileManager fm = new FileManager();

            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, true);
            if (cred == null)
            {
                Msg = "As credenciais são inválidas";
                return false;
            }

            // BaseUrlTestesNew is a static that RegistoAluno, MatriculaAluno and AulasEscola also
            // assign, so its value here can depend on whether one of them ran earlier in the
            // process.
            string bUrl = EndPointManager.BaseUrlTestesNew;
            var path = @"ords/igefe/ent/";
            return fm.EnviarFicheiro(bUrl, path + Utils.GetEnumDescription(Ep), cred, Path, FileName, false, ref Msg);
        }

        public bool EnvioTestesFicheiroServer2003(EndPoint Ep, string Path, string FileName, ref string Msg)
        {
            Msg = "Este método ainda não está implementado.";
            return false;
        }
        #endregion

        #region ENVIO DE DADOS
        /// <summary>
        /// Posts the finalist-students object through Utils.POSTdados. Here testes both picks the
        /// credential set and is passed on to the helper, and the result is returned with no
        /// message rewriting.
        /// </summary>
        public Resultado<RespostaEnvio> SetAlunosFinalistas(AlunosFinalistas dados, bool testes)
        {
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaEnvio>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }
            // The credentials travel as request parameters named username and password, and each
            // posting method below builds the same dictionary.
            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);

            return Utils.POSTdados(@"ords/igefe/ent/alunos_finalistas", dados, testes, parms);
        }

        /// <summary>
        /// Endpoint para envio de alunos.
        /// </summary>
        public Resultado<RespostaRegistoAluno> RegistoAluno(RegistoAluno dados, bool testes)
        {
            // Because the test base URL is static, this assignment persists for later calls in the
            // process, including EnvioTestesFicheiro.
            EndPointManager.BaseUrlTestesNew = @"https://itetp24.igefe.mec.pt/";
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaRegistoAluno>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);

            // The object form uses POSTdadosV2, typed to RespostaRegistoAluno, and returns the
            // reply unchanged.
            return Utils.POSTdadosV2<RespostaRegistoAluno>(@"ords/igefe/alunos/registo_aluno", dados, testes, parms);
        }

        /// <summary>
        /// Endpoint para envio de alunos que vem do ficheiro csv.
        /// </summary>
        public Resultado<RespostaRegistoAluno> RegistoAluno(string json, bool testes)
        {
            EndPointManager.BaseUrlTestesNew = @"https://itetp24.igefe.mec.pt/";
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaRegistoAluno>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);


            // Raw JSON goes through POSTdadosV3, and Msg is then rebuilt from the server's message
            // list.
            var res = Utils.POSTdadosV3<RespostaRegistoAluno>(@"ords/igefe/alunos/registo_aluno", json, testes, parms);
            // Only a failed response that carries a non-null message list produces text. In every
            // other case, including a failure without messages, Msg is set to empty, replacing
            // whatever the helper put there.
            if (!res.Success && res.Dados != null && res.Dados.messages != null)
            {
                // Each message appends its own header line plus its text to the existing Msg.
                // Example: messages "x" and "y" with status description S give "Alunos, STATUS:
                // S\r\nx\r\nAlunos, STATUS: S\r\ny\r\n".
                foreach (var msg in res.Dados.messages)
                    res.Msg += "Alunos, STATUS: " + res.StatusDescription + "\r\n" + msg.msg + "\r\n";
            }
            else
                res.Msg = "";

            return res;
        }

        /// <summary>
        /// Envia dados de matricula para o IGEFE
        /// </summary>
        /// <param name="dados">Dados de matricula</param>
        /// <param name="testes">Testes?</param>
        public Resultado<RespostaEnvio> MatriculaAluno(MatriculaAluno dados, bool testes)
        {
            // Same static assignment as in RegistoAluno, made before the enrolment post.
            EndPointManager.BaseUrlTestesNew = @"https://itetp24.igefe.mec.pt/";
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaEnvio>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);

            // The object form posts with POSTdadosV2, typed to RespostaEnvio, and returns the
            // reply unchanged.
            return Utils.POSTdadosV2<RespostaEnvio>(@"ords/igefe/alunos/matricula_aluno", dados, testes, parms);
        }

        /// <summary>
        /// The message handling matches the JSON RegistoAluno, with "Matriculas" as the header
        /// word.
        /// </summary>
        public Resultado<RespostaEnvio> MatriculaAluno(string json, bool testes)
        {
            EndPointManager.BaseUrlTestesNew = @"https://itetp24.igefe.mec.pt/";
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaEnvio>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);

            var res = Utils.POSTdadosV3<RespostaEnvio>(@"ords/igefe/alunos/matricula_aluno", json, testes, parms);
            if (!res.Success && res.Dados != null && res.Dados.messages != null)
            {
                foreach (var msg in res.Dados.messages)
                    res.Msg += "Matriculas, STATUS: " + res.StatusDescription + "\r\n" + msg.msg + "\r\n";
            }
            else
                res.Msg = "";

            return res;
        }

        /// <summary>
        /// Lessons endpoint in object form, with the same steps as MatriculaAluno's object form.
        /// </summary>
        public Resultado<RespostaEnvio> AulasEscola(AulasEscola dados, bool testes)
        {
            EndPointManager.BaseUrlTestesNew = @"https://itetp24.igefe.mec.pt/";
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaEnvio>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);

            return Utils.POSTdadosV2<RespostaEnvio>(@"ords/igefe/alunos/aulas_escola", dados, testes, parms);
        }

        public Resultado<RespostaEnvio> AulasEscola(string json, bool testes)
        {
            EndPointManager.BaseUrlTestesNew = @"https://itetp24.igefe.mec.pt/";
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaEnvio>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);

            var res = Utils.POSTdadosV3<RespostaEnvio>(@"ords/igefe/alunos/aulas_escola", json, testes, parms);
            // The added Any() check means an empty message list also leaves Msg empty, and the
            // header is written once rather than once per message.
            if (!res.Success && res.Dados != null && res.Dados.messages != null && res.Dados.messages.Any())
            {
                res.Msg += "Aulas, STATUS: " + res.StatusDescription + "\r\n";
                // Distinct drops repeated texts. Example: messages "a", "b", "a" with status S
                // give "Aulas, STATUS: S\r\na\r\nb\r\n".
                foreach (var msg in res.Dados.messages.Select(x => x.msg).Distinct())
                    res.Msg += msg + "\r\n";
            }
            else
                res.Msg = "";

            return res;
        }

        /// <summary>
        /// Reads approved classes with a GET, sending ano_let and esc alongside the credentials,
        /// and returns the typed result unchanged. Null or empty arguments are added to the
        /// dictionary as they are.
        /// </summary>
        public Resultado<TurmasAprovadas> GetTurmasAprovadas(string anoLetivo, string codigoEscolaNaoDoAgrupamento, bool testes)
        {
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<TurmasAprovadas>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);
            parms.Add("ano_let", anoLetivo);
            parms.Add("esc", codigoEscolaNaoDoAgrupamento);
            return Utils.GETdados<TurmasAprovadas>(@"ords/igefe/alunos/get_turmas_aprovadas", testes, parms);
        }

        /// <summary>
        /// Método que efetua envio de dados para os EndPoints de Alunos
        /// </summary>
        /// <param name="endpoint">O EndPoint para onde enviar. Deve ser um dos que está na WIKI</param>
        private Resultado<RespostaEnvio> SetEnvio(string json, bool testes, string endpoint, string descricaoMsg)
        {
            // Shared body for the three Set methods below: the same credential check and JSON post
            // as the JSON AulasEscola, with the endpoint and header word passed in. Unlike that
            // method, it does not assign BaseUrlTestesNew.
            var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, testes);
            if (cred == null)
            {
                var r = new Resultado<RespostaEnvio>();
                r.Msg = "As credenciais são inválidas";
                return r;
            }

            var parms = new Dictionary<string, string>();
            parms.Add("username", cred.UserName);
            parms.Add("password", cred.Password);

            var res = Utils.POSTdadosV3<RespostaEnvio>(endpoint, json, testes, parms);
            if (!res.Success && res.Dados != null && res.Dados.messages != null && res.Dados.messages.Any())
            {
                // Example: with descricaoMsg "Calendário", status S and messages "a", "a", the
                // result is "Calendário, STATUS: S\r\na\r\n".
                res.Msg += descricaoMsg + ", STATUS: " + res.StatusDescription + "\r\n";
                foreach (var msg in res.Dados.messages.Select(x => x.msg).Distinct())
                    res.Msg += msg + "\r\n";
            }
            else
                res.Msg = "";

            return res;
        }

        /// <summary>
        /// Thin wrapper. Across the three wrappers, only the endpoint path and the header word
        /// differ.
        /// </summary>
        public Resultado<RespostaEnvio> SetCalendarioEscolar(string json, bool testes)
        {
            return SetEnvio(json, testes, "ords/igefe/alunos/calendario_escolar", "Calendário");
        }

        public Resultado<RespostaEnvio> SetInstrumentosAvaliacao(string json, bool testes)
        {
            return SetEnvio(json, testes, "ords/igefe/alunos/instrumentos_avaliacao", "Instrumentos Avaliação");
        }

        public Resultado<RespostaEnvio> SetHorariosEscola(string json, bool testes)
        {
            return SetEnvio(json, testes, "ords/igefe/alunos/horarios_escola", "Horários Escola");
        }

        #endregion
    }
}
