// Stand-in for the agency's web service, which cannot be reached from here. It checks the
// credentials of every request, answers each POST with a message computed from what came in, and
// answers the GET paths that the library calls from the records in dados.json.
// Start: dotnet run --project stubs/WebServiceStub -- --urls http://127.0.0.1:5080
using System.Text.Json;
using System.Text.Json.Nodes;

var app = WebApplication.Create(args);
var dados = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dados.json")))!.AsObject();

IResult Mensagem(string msg, int status) =>
    Results.Json(new { messages = new[] { new { msg } } }, statusCode: status);

// FileManager sends the credentials as headers, Utils as query-string parameters.
app.Use(async (context, next) =>
{
    string? Valor(string nome) =>
        context.Request.Headers.TryGetValue(nome, out var cabecalho) && !string.IsNullOrEmpty(cabecalho)
            ? cabecalho.ToString()
            : context.Request.Query[nome].ToString();

    if (string.IsNullOrEmpty(Valor("username")) || string.IsNullOrEmpty(Valor("password")))
    {
        await Mensagem("Credenciais em falta: username e password são obrigatórios.", 401).ExecuteAsync(context);
        return;
    }
    await next(context);
});

app.MapPost("/{**caminho}", async (HttpRequest request, string caminho) =>
{
    if (request.HasFormContentType)
    {
        var form = await request.ReadFormAsync();
        var ficheiro = form.Files.FirstOrDefault();
        if (ficheiro == null || ficheiro.Length == 0)
            return Mensagem("O pedido não traz ficheiro, ou o ficheiro está vazio.", 400);

        return Mensagem($"{caminho}: recebido o ficheiro {ficheiro.FileName} com {ficheiro.Length} bytes.", 200);
    }

    var corpo = await new StreamReader(request.Body).ReadToEndAsync();
    try
    {
        using var json = JsonDocument.Parse(corpo);
        var registos = json.RootElement.ValueKind == JsonValueKind.Array ? json.RootElement.GetArrayLength() : 1;
        return Mensagem($"{caminho}: recebidos {registos} registo(s).", 200);
    }
    catch (JsonException e)
    {
        return Mensagem("JSON inválido: " + e.Message, 400);
    }
});

app.MapGet("/{**caminho}", (HttpRequest request, string caminho) =>
{
    if (dados[caminho] is not JsonObject rota)
        return Mensagem($"Caminho desconhecido: {caminho}", 404);

    // A query parameter filters only when it has a value and names a field of the record.
    var registos = rota["registos"]!.AsArray().Select(r => r!.AsObject())
        .Where(r => request.Query.All(q => string.IsNullOrEmpty(q.Value) || !r.ContainsKey(q.Key)
            || Texto(r[q.Key]) == q.Value.ToString()))
        .ToList();

    if (int.TryParse(request.Query["page_size"], out var tamanho) && tamanho > 0)
    {
        int.TryParse(request.Query["page"], out var pagina);
        registos = registos.Skip((Math.Max(pagina, 1) - 1) * tamanho).Take(tamanho).ToList();
    }

    return rota["formato"]!.GetValue<string>() switch
    {
        "lista" => Results.Json(registos),
        "items" => Results.Json(new { items = registos }),
        _ => registos.Count > 0 ? Results.Json(registos[0]) : Mensagem($"Nenhum registo em {caminho} para o pedido.", 404)
    };
});

app.Run();

static string? Texto(JsonNode? valor) =>
    valor is JsonValue v && v.TryGetValue<string>(out var texto) ? texto : valor?.ToJsonString();
