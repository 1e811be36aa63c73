// Uses the library against the stand-in for the agency's web service (stubs/WebServiceStub).
// dotnet run --project example -- http://127.0.0.1:5080/
using System.Text.Json;
using IgefeLIB.Models;
using IgefeLIB.Services;
using InovarMais.Core.Shared;

// The base address is the first command-line argument, or the default local address when none is
// given.
var baseUrl = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
// All four base URLs get the same address, so production, test and the other bases all reach one
// server.
EndPointManager.BaseUrlProducao = baseUrl;
EndPointManager.BaseUrlProducao_Old = baseUrl;
EndPointManager.BaseUrlTestesNew = baseUrl;
EndPointManager.BaseUrlFensavia = baseUrl;

// Prints one call's outcome; msg has trailing whitespace cut and each CRLF turned into a newline
// plus two spaces, so multi-line server messages stay indented under the call.
void Mostrar(string chamada, bool sucesso, string? msg, object? dados = null)
{
    Console.WriteLine($"{chamada}: Success={sucesso}");
    if (!string.IsNullOrEmpty(msg))
        Console.WriteLine("  Msg: " + msg.TrimEnd().Replace("\r\n", "\n  "));
    if (dados != null)
        Console.WriteLine("  Dados: " + JsonSerializer.Serialize(dados, new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
}

var alunos = new AlunosManager();
var pessoal = new PessoalManager();
var contabilidade = new ContabilidadeManager();
string msg = "";

// msg is passed by ref and reused by every call that reports through it.
bool ok = alunos.EnviarAlunos("[{\"n_processo\":\"101\"},{\"n_processo\":\"102\"}]", ref msg);
Mostrar("AlunosManager.EnviarAlunos(json)", ok, msg);

var turmas = alunos.GetTurmasAprovadas("2023/2024", "400001", false);
Mostrar("AlunosManager.GetTurmasAprovadas", turmas.Success, turmas.Msg, turmas.Dados);

// A small XML file is written to the temp folder so EnviarRecibos has a real file path to send.
var ficheiro = Path.Combine(Path.GetTempPath(), "recibos.xml");
File.WriteAllText(ficheiro, "<recibos><recibo nif=\"123456789\"/></recibos>");
ok = pessoal.EnviarRecibos(ficheiro, "recibos", ref msg);
Mostrar("PessoalManager.EnviarRecibos(ficheiro)", ok, msg);

var pessoa = pessoal.GetDadosPessoa("1101", 123456789, "utilizador", "palavra-passe", false);
Mostrar("PessoalManager.GetDadosPessoa", pessoa.Success, pessoa.Msg, pessoa.Dados);

var orcamento = contabilidade.ConsultaOrcamentoAtribuido(2024, "1101", true, ref msg);
// This call returns the data itself rather than a Resultado, so a non-null result counts as
// success.
Mostrar("ContabilidadeManager.ConsultaOrcamentoAtribuido", orcamento != null, msg, orcamento);

var cred = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, false);
Mostrar("CredentialManager.GetCredencialPrograma", cred != null, null, cred);

var disciplina = DisciplinasManager.GetDisciplina("100", "10", AppItem.Profissional);
Mostrar("DisciplinasManager.GetDisciplina", disciplina != null, null, disciplina);

// The JSON text stops after its first key and does not parse, so Success is expected to be false.
var calendario = alunos.SetCalendarioEscolar("{ \"ano_let\": ", false);
Mostrar("AlunosManager.SetCalendarioEscolar(JSON partido)", calendario.Success, calendario.Msg);

// The user name and password are empty; the server checks both on every request and answers 401
// when either is empty.
ok = new FileManager().EnviarFicheiro(baseUrl, "ords/igefe/ent/alunos",
    new Credenciais(Credenciais.Programa.Alunos, "", "", false), "[]", false, ref msg);
Mostrar("FileManager.EnviarFicheiro(sem credenciais)", ok, msg);
