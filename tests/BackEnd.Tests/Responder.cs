using System.Collections.Specialized;
using System.Net;
using System.Net.Sockets;
using IgefeLIB.Services;

// EndPointManager and DisciplinasManager hold static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BackEnd.Tests;

public delegate bool EnvioJson(string json, ref string msg);
public delegate bool EnvioFicheiro(string path, string fileName, ref string msg);

public record Pedido(string Metodo, string Caminho, NameValueCollection Query, NameValueCollection Headers, string Corpo)
{
    /// <summary>The path and the query parameters that are not credentials, in the order sent.</summary>
    public string Endereco =>
        Caminho + "?" + string.Join("&", Query.AllKeys.Where(k => k != "username" && k != "password").Select(k => k + "=" + Query[k]));
}

/// <summary>
/// Records each request on 127.0.0.1 and answers what the test sets. Each base of EndPointManager
/// points at it under its own prefix, so a route also tells the base.
/// </summary>
public sealed class Responder : IDisposable
{
    private readonly HttpListener listener = new();
    public List<Pedido> Pedidos { get; } = new();
    public int Status { get; set; } = 200;
    public string ContentType { get; set; } = "application/json";
    public string Corpo { get; set; } = "{\"messages\":[{\"msg\":\"recebido\"}]}";
    public string BaseUrl { get; }
    public Pedido Ultimo => Pedidos.Last();

    public Responder()
    {
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        BaseUrl = $"http://127.0.0.1:{((IPEndPoint)tcp.LocalEndpoint).Port}/";
        tcp.Stop();
        listener.Prefixes.Add(BaseUrl);
        listener.Start();
        EndPointManager.BaseUrlProducao = BaseUrl + "prod/";
        EndPointManager.BaseUrlProducao_Old = BaseUrl + "old/";
        EndPointManager.BaseUrlTestesNew = BaseUrl + "testes/";
        EndPointManager.BaseUrlFensavia = BaseUrl + "fensavia/";
        _ = Task.Run(Atender);
    }

    private async Task Atender()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = await listener.GetContextAsync(); } catch { return; }
            var corpo = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
            lock (Pedidos)
                Pedidos.Add(new Pedido(ctx.Request.HttpMethod, ctx.Request.Url!.AbsolutePath, ctx.Request.QueryString, ctx.Request.Headers, corpo));
            ctx.Response.StatusCode = Status;
            ctx.Response.ContentType = ContentType;
            var bytes = System.Text.Encoding.UTF8.GetBytes(Corpo);
            await ctx.Response.OutputStream.WriteAsync(bytes);
            ctx.Response.Close();
        }
    }

    public static string Ficheiro(string texto)
    {
        var caminho = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml");
        File.WriteAllText(caminho, texto);
        return caminho;
    }

    public void Dispose() => listener.Close();
}
