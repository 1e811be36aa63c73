/*
 * Drives each PessoalManager sender and reader against Responder and checks the request it
 * produces. For each call it checks which base prefix was used (prod, old, testes or fensavia),
 * the route, and the query or body. One PessoalManager and one msg string are shared by the calls
 * in a test, and msg is passed by ref into every send. The boolean argument on most calls chooses
 * between the testes and prod bases.
 */
using IgefeLIB.Models;
using IgefeLIB.Services;

namespace BackEnd.Tests;

public class PessoalManagerTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so these fields start fresh every time.
    /// </summary>
    private readonly PessoalManager pessoal = new();
    private string msg = "";

    [Fact]
    public void Staff_file_sends_go_to_the_old_base_and_json_sends_to_production()
    {
        using var r = new Responder();
        var ficheiro = Responder.Ficheiro("<dados/>");
        // Each method group binds to the overload whose signature matches the delegate. File
        // overloads take (path, name, ref msg) and go to old/apex. JSON overloads take (json, ref
        // msg) and go to prod/ords.
        var ficheiros = new (EnvioFicheiro, string)[]
        {
            (pessoal.EnviarAssiduidade, "/old/apex/igefe/addnd/addnd_assiduidade"),
            (pessoal.EnviarPessoas, "/old/apex/igefe/addnd/addnd_pessoas"),
            (pessoal.EnviarTempoServico, "/old/apex/igefe/addnd/addnd_tempos_servico"),
            (pessoal.EnviarRecibos, "/old/apex/igefe/addnd/addnd_recibos"),
        };
        var jsons = new (EnvioJson, string)[]
        {
            (pessoal.EnviarAssiduidade, "/prod/ords/igefe/addnd/addnd_assiduidade"),
            (pessoal.EnviarPessoas, "/prod/ords/igefe/addnd/addnd_pessoas"),
            (pessoal.EnviarTempoServico, "/prod/ords/igefe/addnd/addnd_tempos_servico"),
            (pessoal.EnviarRecibos, "/prod/ords/igefe/addnd/addnd_recibos"),
        };

        foreach (var (envio, rota) in ficheiros)
        {
            Assert.True(envio(ficheiro, "dados", ref msg));
            Assert.Equal(rota, r.Ultimo.Caminho);
        }
        foreach (var (envio, rota) in jsons)
        {
            Assert.True(envio("[1]", ref msg));
            Assert.Equal(rota, r.Ultimo.Caminho);
        }
        // After eight sends msg holds only the last outcome, so each send replaces msg rather than
        // appending to it. The text is the label, the status description and each reply message,
        // all ending in CRLF.
        Assert.Equal("Recibos, STATUS: OK\r\nrecebido\r\n", msg);
        // The JSON string is posted unchanged as the request body.
        Assert.Equal("[1]", r.Ultimo.Corpo);
    }

    [Fact]
    public void EnviarCessacaoFuncoes_picks_base_and_prefix_by_the_test_flag()
    {
        using var r = new Responder();
        var ficheiro = Responder.Ficheiro("<cessacao/>");

        // With the test flag false the file goes to the production ords route.
        Assert.True(pessoal.EnviarCessacaoFuncoes(ficheiro, "cessacao", false, ref msg));
        Assert.Equal("/prod/ords/igefe/addnd/addnd_cessacao_funcoes", r.Ultimo.Caminho);
        // GetListaCredenciais returns the shared list that RemoveAll edits in place, so
        // Inicializar in finally has to rebuild it. Otherwise later tests would see only test
        // credentials.
        try
        {
            // The test address takes the test credentials alone.
            CredentialManager.GetListaCredenciais().RemoveAll(c => !c.Testes);
            Assert.True(pessoal.EnviarCessacaoFuncoes(ficheiro, "cessacao", true, ref msg));
            Assert.Equal("/testes/apex/igefe/addnd/addnd_cessacao_funcoes", r.Ultimo.Caminho);
        }
        finally { CredentialManager.Inicializar(); }
        // The JSON overload has no test flag and always goes to production.
        Assert.True(pessoal.EnviarCessacaoFuncoes("{}", ref msg));
        Assert.Equal("/prod/ords/igefe/addnd/addnd_cessacao_funcoes", r.Ultimo.Caminho);
        Assert.Equal("{}", r.Ultimo.Corpo);
    }

    [Fact]
    public void Test_file_sends_and_the_2003_variant_that_parses_an_html_reply_again()
    {
        // The body is JSON, but it is labelled text/html.
        using var r = new Responder { ContentType = "text/html", Corpo = "{\"messages\":[{\"msg\":\"aceite\"}]}" };
        var ficheiro = Responder.Ficheiro("<recibos/>");

        // The 2003 variant uses the fensavia base, with a route that has no ords or apex segment.
        Assert.True(pessoal.EnvioTestesFicheiroServer2003(PessoalManager.EndPoint.Recibos, ficheiro, "recibos", ref msg));
        Assert.Equal("/fensavia/igefetest/addnd_recibos", r.Ultimo.Caminho);
        Assert.Equal("Recibos, STATUS: OK\r\naceite\r\n", msg);

        // Without the second parse the html reply has no body.
        Assert.False(pessoal.EnvioTestesFicheiro(PessoalManager.EndPoint.Recibos, ficheiro, "recibos", ref msg));
        // The plain test variant uses the testes base under ords.
        Assert.Equal("/testes/ords/igefe/addnd/addnd_recibos", r.Ultimo.Caminho);
        Assert.StartsWith("A resposta devolve nulo", msg);
    }

    [Fact]
    public void Sepa_sends_the_file_data_and_reads_the_lists()
    {
        using var r = new Responder();

        // With the flag true, SEPA data goes to testes, and the body keeps the model's field
        // names.
        Assert.True(pessoal.SetFicheirosSEPA(new DadosFicheiroSEPA { ficheiro = "c2VwYQ==" }, true).Success);
        Assert.Equal("/testes/ords/igefe/sepa/setFicheiroSepa", r.Ultimo.Caminho);
        Assert.Contains("\"ficheiro\":\"c2VwYQ==\"", r.Ultimo.Corpo);

        r.Corpo = "[{\"valor\":15.5}]";
        // The arguments map in order to uo, ano, mes and n_req. Endereco leaves out username and
        // password.
        var sepa = pessoal.GetSEPA(1101, 2024, 3, 12, false);
        Assert.Equal(15.5m, sepa.Dados.Single().valor);
        Assert.Equal("/prod/ords/igefe/sepa/getSepa?uo=1101&ano=2024&mes=3&n_req=12", r.Ultimo.Endereco);

        r.Corpo = "[{\"erro\":\"IBAN inválido\"}]";
        Assert.Equal("IBAN inválido", pessoal.GetSEPAErros(1101, 2024, 3, false).Dados.Single().erro);
        Assert.Equal("/prod/ords/igefe/sepa/getSepaErros?uo=1101&ano=2024&mes=3", r.Ultimo.Endereco);
    }

    [Fact]
    public void GetDocentesRecuperacaoTempo_reads_one_record()
    {
        using var r = new Responder { Corpo = "{\"dias\":120}" };

        // The arguments are (uo, nif, ano, nif_pes), but the query sends ano before nif.
        Assert.Equal(120, pessoal.GetDocentesRecuperacaoTempo("1101", 600000001, 2023, 123456789, false).Dados.dias);
        Assert.Equal("/prod/ords/igefe/addnd/addnd_docentes_recuperacao?uo=1101&ano=2023&nif=600000001&nif_pes=123456789", r.Ultimo.Endereco);
    }

    [Fact]
    public void GetDadosPessoa_sends_the_callers_own_login_and_reads_one_record()
    {
        using var r = new Responder { Corpo = "{\"nome\":\"Ana Sousa\"}" };

        // The caller's login goes out as utz_igefe and pwd_igefe. Endereco keeps these, because
        // only username and password are filtered out.
        Assert.Equal("Ana Sousa", pessoal.GetDadosPessoa("1101", 123456789, "utz", "pwd", true).Dados.nome);
        Assert.Equal("/testes/ords/igefe/addnd/get_pessoa?uo=1101&nif_pes=123456789&utz_igefe=utz&pwd_igefe=pwd", r.Ultimo.Endereco);
    }

    [Fact]
    public void Overtime_reads_values_and_hours_and_sends_hours()
    {
        using var r = new Responder { Corpo = "[{\"valor\":42.75}]" };

        // The two null arguments send no parameter at all, so only uo, nif_uo and nif appear.
        Assert.Equal(42.75m, pessoal.GetValHorasExtra("1101", 600000001, null, null, 123, false).Dados.Single().valor);
        Assert.Equal("/prod/ords/igefe/sync/get_val_horas_extra?uo=1101&nif_uo=600000001&nif=123", r.Ultimo.Endereco);

        r.Corpo = "{\"items\":[{\"horas\":6.5}]}";
        // Year 2023 is sent as the school year ano_let=2023/2024, and 123 becomes nif_func.
        var horas = pessoal.GetHorasExtraordinarias("1101", 600000001, 2023, "P", 123, false);
        Assert.Equal(6.5m, horas.Dados.items.Single().horas);
        Assert.Equal("/prod/ords/igefe/sync/get_horas_extra?uo=1101&nif_uo=600000001&nif_func=123&est_hor=P&ano_let=2023/2024", r.Ultimo.Endereco);

        r.Corpo = "{\"messages\":[{\"msg\":\"gravado\"}]}";
        // Hours are posted to sync/horas_extra, with the decimal 3.5m serialized as 3.5.
        Assert.Equal("gravado", pessoal.SetHorasExtraordinarias(new HorasExtra { horas = 3.5m }, false).Dados.messages.Single().msg);
        Assert.Equal("/prod/ords/igefe/sync/horas_extra", r.Ultimo.Caminho);
        Assert.Contains("\"horas\":3.5", r.Ultimo.Corpo);
    }
}
