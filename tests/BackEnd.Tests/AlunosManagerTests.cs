/*
 * Drives AlunosManager against a local Responder and checks the HTTP requests it makes (method,
 * path, query, body and credentials) along with how Msg and Success come out. Each test creates
 * its own Responder in a using block; setting its Corpo and Status changes the reply, Ultimo holds
 * the last request received and Pedidos all of them. Production calls are expected under /prod/
 * and test-environment calls under /testes/. The msg field is passed by ref to the methods that
 * report through it.
 */
using IgefeLIB.Models;
using IgefeLIB.Services;

namespace BackEnd.Tests;

public class AlunosManagerTests
{
    private readonly AlunosManager alunos = new();
    /// <summary>
    /// xUnit builds a new instance for each test, so msg starts empty every time.
    /// </summary>
    private string msg = "";

    [Fact]
    public void EnviarAlunos_json_posts_the_body_to_production_with_credential_headers()
    {
        using var r = new Responder();

        Assert.True(alunos.EnviarAlunos("[{\"n_processo\":\"1\"}]", ref msg));

        Assert.Equal("POST", r.Ultimo.Metodo);
        Assert.Equal("/prod/ords/igefe/ent/alunos", r.Ultimo.Caminho);
        Assert.Equal("[{\"n_processo\":\"1\"}]", r.Ultimo.Corpo);
        // This send carries the credentials as username and password headers; SetAlunosFinalistas
        // below expects them in the query instead.
        Assert.Equal("<USERNAME>", r.Ultimo.Headers["username"]);
        Assert.Equal("<PASSWORD>", r.Ultimo.Headers["password"]);
        // Msg is the endpoint, ", STATUS: ", the status name and CRLF, then each server message
        // followed by CRLF; the reply here holds one message, "recebido".
        Assert.Equal("ords/igefe/ent/alunos, STATUS: OK\r\nrecebido\r\n", msg);
    }

    [Fact]
    public void File_sends_upload_the_file_to_the_route_of_each_endpoint()
    {
        using var r = new Responder();
        var ficheiro = Responder.Ficheiro("<turmas/>");
        var envios = new (EnvioFicheiro, string)[]
        {
            (alunos.EnviarPlanosCurriculares, "/prod/ords/igefe/ent/planos_curriculares"),
            (alunos.EnviarTurmasSalas, "/prod/ords/igefe/ent/turmas"),
            (alunos.EnviarAlunos, "/prod/ords/igefe/ent/alunos"),
            (alunos.EnviarProfessores, "/prod/ords/igefe/ent/professores"),
        };

        // All four sends reuse one file; the route is checked after each, since Ultimo shows only
        // the latest request.
        foreach (var (envio, rota) in envios)
        {
            Assert.True(envio(ficheiro, "dados", ref msg));
            Assert.Equal(rota, r.Ultimo.Caminho);
            // Contains rather than Equal, since the file text is only part of what an upload
            // sends.
            Assert.Contains("<turmas/>", r.Ultimo.Corpo);
        }
    }

    [Fact]
    public void EnvioTestesFicheiro_goes_to_the_test_base_and_the_2003_variant_sends_nothing()
    {
        using var r = new Responder();
        var ficheiro = Responder.Ficheiro("<professores/>");

        // EnvioTestesFicheiro picks the route from an EndPoint member and sends to the test base,
        // so Professores lands under /testes/.
        Assert.True(alunos.EnvioTestesFicheiro(AlunosManager.EndPoint.Professores, ficheiro, "professores", ref msg));
        Assert.Equal("/testes/ords/igefe/ent/professores", r.Ultimo.Caminho);

        // The 2003 variant returns false with its message, and Single on Pedidos proves only the
        // first call reached the server.
        Assert.False(alunos.EnvioTestesFicheiroServer2003(AlunosManager.EndPoint.Professores, ficheiro, "professores", ref msg));
        Assert.Equal("Este método ainda não está implementado.", msg);
        Assert.Single(r.Pedidos);
    }

    [Fact]
    public void SetAlunosFinalistas_posts_json_with_credentials_in_the_query()
    {
        using var r = new Responder();

        // Passing true selects the test environment, so the path begins with /testes/.
        var res = alunos.SetAlunosFinalistas(new AlunosFinalistas { alunos = new() { "7", "8" } }, true);

        Assert.True(res.Success);
        Assert.Equal("recebido", res.Dados.messages[0].msg);
        Assert.Equal("/testes/ords/igefe/ent/alunos_finalistas", r.Ultimo.Caminho);
        // These calls put username and password in the query string, not in headers.
        Assert.Equal("<USERNAME>", r.Ultimo.Query["username"]);
        Assert.Equal("<PASSWORD>", r.Ultimo.Query["password"]);
        Assert.Contains("\"alunos\":[\"7\",\"8\"]", r.Ultimo.Corpo);
    }

    [Fact]
    public void RegistoAluno_sends_typed_data_and_json_unchanged()
    {
        using var r = new Responder();

        // The typed overload serializes the object, so only the key that was set is checked.
        Assert.True(alunos.RegistoAluno(new RegistoAluno { n_processo = "55" }, false).Success);
        Assert.Equal("/prod/ords/igefe/alunos/registo_aluno", r.Ultimo.Caminho);
        Assert.Contains("\"n_processo\":\"55\"", r.Ultimo.Corpo);

        var json = alunos.RegistoAluno("{\"n_processo\":\"56\"}", false);
        Assert.True(json.Success);
        // On success Msg stays empty, and the string overload sends the text exactly as given.
        Assert.Equal("", json.Msg);
        Assert.Equal("{\"n_processo\":\"56\"}", r.Ultimo.Corpo);
    }

    [Fact]
    public void MatriculaAluno_sends_typed_data_and_json()
    {
        using var r = new Responder();

        Assert.True(alunos.MatriculaAluno(new MatriculaAluno { turma = "10A" }, false).Success);
        Assert.Equal("/prod/ords/igefe/alunos/matricula_aluno", r.Ultimo.Caminho);
        Assert.Contains("\"turma\":\"10A\"", r.Ultimo.Corpo);

        // A string argument is sent verbatim, even when it is an array of empty objects.
        Assert.True(alunos.MatriculaAluno("[{}]", false).Success);
        Assert.Equal("[{}]", r.Ultimo.Corpo);
    }

    [Fact]
    public void AulasEscola_sends_typed_data_and_json()
    {
        using var r = new Responder();

        Assert.True(alunos.AulasEscola(new AulasEscola { cod_disciplina = "MAT" }, false).Success);
        Assert.Equal("/prod/ords/igefe/alunos/aulas_escola", r.Ultimo.Caminho);
        Assert.Contains("\"cod_disciplina\":\"MAT\"", r.Ultimo.Corpo);

        Assert.True(alunos.AulasEscola("[{},{}]", false).Success);
        Assert.Equal("[{},{}]", r.Ultimo.Corpo);
    }

    [Fact]
    public void Calendar_assessment_and_timetable_sends_post_json_to_their_routes()
    {
        using var r = new Responder();
        // The three methods share one signature, a JSON string and a bool returning
        // Resultado<RespostaEnvio>, so one loop covers them.
        var envios = new (Func<string, bool, Resultado<RespostaEnvio>>, string)[]
        {
            (alunos.SetCalendarioEscolar, "/prod/ords/igefe/alunos/calendario_escolar"),
            (alunos.SetInstrumentosAvaliacao, "/prod/ords/igefe/alunos/instrumentos_avaliacao"),
            (alunos.SetHorariosEscola, "/prod/ords/igefe/alunos/horarios_escola"),
        };

        foreach (var (envio, rota) in envios)
        {
            var res = envio("{\"dia\":1}", false);
            Assert.True(res.Success);
            Assert.Equal("", res.Msg);
            Assert.Equal(rota, r.Ultimo.Caminho);
            Assert.Equal("{\"dia\":1}", r.Ultimo.Corpo);
        }
    }

    [Fact]
    public void GetTurmasAprovadas_sends_year_and_school_and_reads_the_items()
    {
        // The reply wraps the classes in an items array, which Dados.items reads.
        using var r = new Responder { Corpo = "{\"items\":[{\"turma\":\"10A\"}]}" };

        var res = alunos.GetTurmasAprovadas("2023/2024", "400001", false);

        Assert.True(res.Success);
        Assert.Equal("10A", res.Dados.items.Single().turma);
        Assert.Equal("GET", r.Ultimo.Metodo);
        // Endereco includes the query, so the order ano_let then esc is asserted too.
        Assert.Equal("/prod/ords/igefe/alunos/get_turmas_aprovadas?ano_let=2023/2024&esc=400001", r.Ultimo.Endereco);
    }

    [Fact]
    public void Json_sends_build_Msg_from_the_server_messages_only_on_failure()
    {
        // Status 400 with three messages, two of them equal, shows how each method builds Msg on
        // failure.
        using var r = new Responder { Status = 400, Corpo = "{\"messages\":[{\"msg\":\"A\"},{\"msg\":\"A\"},{\"msg\":\"B\"}]}" };

        // Msg ends with the raw reply body "}]}" and then, for RegistoAluno, the heading "Alunos,
        // STATUS: Bad Request" repeated before every message, the duplicate "A" included.
        Assert.EndsWith("}]}Alunos, STATUS: Bad Request\r\nA\r\nAlunos, STATUS: Bad Request\r\nA\r\nAlunos, STATUS: Bad Request\r\nB\r\n", alunos.RegistoAluno("{}", false).Msg);

        // AulasEscola and SetHorariosEscola write the heading once and drop the repeated "A":
        // three messages give only A and B.
        Assert.EndsWith("}]}Aulas, STATUS: Bad Request\r\nA\r\nB\r\n", alunos.AulasEscola("{}", false).Msg);
        Assert.EndsWith("}]}Horários Escola, STATUS: Bad Request\r\nA\r\nB\r\n", alunos.SetHorariosEscola("{}", false).Msg);

        // A failure without messages clears Msg.
        r.Corpo = "{\"messages\":[]}";
        var semMensagens = alunos.SetCalendarioEscolar("{}", false);
        Assert.False(semMensagens.Success);
        Assert.Equal("", semMensagens.Msg);
    }
}
