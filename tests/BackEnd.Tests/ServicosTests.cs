/*
 * Checks the credential list that CredentialManager builds, and the success, error and rejection
 * rules of FileManager.EnviarFicheiro. The FileManager tests call it directly with a credential
 * and a base address, so each case can aim at Responder, set its status and body, and read back
 * the request and the message.
 */
using IgefeLIB.Models;
using IgefeLIB.Services;

namespace BackEnd.Tests;

public class CredentialManagerTests
{
    [Fact]
    public void There_is_one_credential_per_program_and_environment()
    {
        var lista = CredentialManager.GetListaCredenciais();

        // Six distinct pairs of program and test flag exist in the list.
        Assert.Equal(6, lista.Select(c => (c.Progrm, c.Testes)).Distinct().Count());
        // Assert.Same requires that the lookup returns the list's own instance, not a copy.
        Assert.Same(lista.Single(c => c.Progrm == Credenciais.Programa.Pessoal && c.Testes),
            CredentialManager.GetCredencialPrograma(Credenciais.Programa.Pessoal, true));

        // The base-service credential is a production one, and it is not equal to any entry of the
        // list.
        var baseService = CredentialManager.GetCredencialBaseService(Credenciais.Programa.Alunos);
        Assert.False(baseService.Testes);
        Assert.DoesNotContain(baseService, lista);
    }
}

public class FileManagerTests
{
    private readonly FileManager fm = new();
    /// <summary>
    /// A production credential built directly, bypassing CredentialManager.
    /// </summary>
    private readonly Credenciais cred = new(Credenciais.Programa.Pessoal, "utilizador", "segredo", false);
    private string msg = "";

    [Fact]
    public void EnviarFicheiro_sends_json_or_a_file_to_any_base_and_endpoint()
    {
        using var r = new Responder();

        // Any base and endpoint are joined as given, so this request reaches
        // /outra/qualquer/destino.
        Assert.True(fm.EnviarFicheiro(r.BaseUrl + "outra/", "qualquer/destino", cred, "{\"a\":1}", false, ref msg));
        Assert.Equal("/outra/qualquer/destino", r.Ultimo.Caminho);
        Assert.Equal("{\"a\":1}", r.Ultimo.Corpo);

        // The file overload sends a body that contains a part named after fileName, followed by
        // the file's text.
        Assert.True(fm.EnviarFicheiro(r.BaseUrl, "envio", cred, Responder.Ficheiro("<x/>"), "dados", false, ref msg));
        Assert.Contains("name=\"dados\"", r.Ultimo.Corpo);
        Assert.Contains("<x/>", r.Ultimo.Corpo);
    }

    [Fact]
    public void The_outcome_rules()
    {
        // A 503 reply with an empty body.
        using var r = new Responder { Status = 503, Corpo = "" };
        const string recibos = "apex/igefe/addnd/addnd_recibos";

        // A server error with no body gives a message that starts with the server error text and
        // reports a null reply.
        Assert.False(fm.EnviarFicheiro(r.BaseUrl, recibos, cred, "{}", false, ref msg));
        Assert.StartsWith("Foi encontrado um erro no servidor.", msg);
        Assert.Contains("A resposta devolve nulo", msg);

        r.Status = 400;
        r.Corpo = "{\"messages\":[{\"msg\":\"NIF inválido\"}]}";
        // A 400 reply that carries messages is reported like a success line, with the label, "Bad
        // Request" and each message.
        Assert.False(fm.EnviarFicheiro(r.BaseUrl, recibos, cred, "{}", false, ref msg));
        Assert.Equal("Recibos, STATUS: Bad Request\r\nNIF inválido\r\n", msg);
        r.Corpo = "{}";
        // A 400 reply without messages falls back to the endpoint, the status description and the
        // status code.
        Assert.False(fm.EnviarFicheiro(r.BaseUrl, recibos, cred, "{}", false, ref msg));
        Assert.Equal("Erro: File/Endpoint:" + recibos + "\r\nStatusDescription=Bad Request\r\nStatusCode=BadRequest", msg);

        r.Status = 200;
        r.Corpo = "{\"messages\":[{\"msg\":\"aceite\"}]}";
        Assert.True(fm.EnviarFicheiro(r.BaseUrl, recibos, cred, "{}", false, ref msg));
        Assert.Equal("Recibos, STATUS: OK\r\naceite\r\n", msg);
        // Each of the four sends so far reached the server.
        Assert.Equal(4, r.Pedidos.Count);

        // A blank endpoint is rejected, and the message shows the endpoint after "Url inválido: ".
        Assert.False(fm.EnviarFicheiro(r.BaseUrl, " ", cred, "{}", false, ref msg));
        Assert.Equal("Url inválido:  ", msg);
        // A path containing ".." is rejected with "Invalid file path", and a null path gets the
        // same message.
        Assert.False(fm.EnviarFicheiro(r.BaseUrl, recibos, cred, "../segredo.xml", "f", false, ref msg));
        Assert.Equal("Invalid file path", msg);
        Assert.False(fm.EnviarFicheiro(r.BaseUrl, recibos, cred, null!, "f", false, ref msg));
        Assert.Equal("Invalid file path", msg);
        // The count is still four, so none of the rejected inputs produced a request.
        Assert.Equal(4, r.Pedidos.Count);
    }
}
