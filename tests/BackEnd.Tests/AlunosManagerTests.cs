using IgefeLIB.Models;
using IgefeLIB.Services;

namespace BackEnd.Tests;

public class AlunosManagerTests
{
    private readonly AlunosManager alunos = new();
    private string msg = "";

    [Fact]
    public void EnviarAlunos_json_posts_the_body_to_production_with_credential_headers()
    {
        using var r = new Responder();

        Assert.True(alunos.EnviarAlunos("[{\"n_processo\":\"1\"}]", ref msg));

        Assert.Equal("POST", r.Ultimo.Metodo);
        Assert.Equal("/prod/ords/igefe/ent/alunos", r.Ultimo.Caminho);
        Assert.Equal("[{\"n_processo\":\"1\"}]", r.Ultimo.Corpo);
        Assert.Equal("<USERNAME>", r.Ultimo.Headers["username"]);
        Assert.Equal("<PASSWORD>", r.Ultimo.Headers["password"]);
        Assert.Equal("ords/igefe/ent/alunos, STATUS: OK\r\nrecebido\r\n", msg);
    }
}
