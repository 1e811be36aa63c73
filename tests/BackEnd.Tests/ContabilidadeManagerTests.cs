/*
 * Checks ContabilidadeManager's requests against a Responder in the same way: routes, query
 * strings in order, bodies, and how replies and failures reach the caller. Most send methods take
 * JSON text and a ref msg and return bool; most reads take a testes flag and return a Resultado
 * whose Dados is the parsed reply. ConsultaOrcamentoAtribuido, PedidoExcepcaoFechoMes and
 * GetRequisicoesPagas instead return the parsed data directly and report through msg. The
 * credential test changes CredentialManager's list and restores it in a finally block, so it
 * leaves nothing behind for later tests.
 */
using IgefeLIB.Models;
using IgefeLIB.Services;

namespace BackEnd.Tests;

public class ContabilidadeManagerTests
{
    private readonly ContabilidadeManager contabilidade = new();
    private string msg = "";

    [Fact]
    public void Accounting_json_sends_post_to_production_routes()
    {
        using var r = new Responder();
        // Each pair is a send method and its route under the production base; among them only
        // EnviarRequisicaoFundosDetalhes has a route beginning with ords/igefe.
        var envios = new (EnvioJson, string)[]
        {
            (contabilidade.EnviarRequisicaoFundos, "sync/requisicao_fundos"),
            (contabilidade.EnviarRequisicaoFundosDetalhes, "ords/igefe/sync/requisicao_fundos_det"),
            (contabilidade.EnviarGuiasDeposito, "sync/guias_deposito"),
            (contabilidade.EnviarObrigacoesPorPagar, "sync/obrigacoes_por_pagar"),
            (contabilidade.EnviarRecLiqCobrar, "sync/receitas_liq_p_cobrar"),
            (contabilidade.EnviarPagamentosAtraso, "sync/pagamentos_atraso"),
            (contabilidade.EnviarFundosDisponiveis, "sync/fundos_disponiveis"),
            (contabilidade.EnviarBalOrcamental, "sync/bal_orcamental"),
            (contabilidade.EnviarBalFinanceiro, "sync/bal_financeiro"),
            (contabilidade.EnviarBalAnalitico, "sync/bal_analitico"),
            (contabilidade.EnviarMovimentos, "sync/movimentos"),
            (contabilidade.EnvioPropostaOrcamento, "apex/igefe/controloorcamental/setPropostaOrcamento"),
            (contabilidade.EnvioPropostaOrcamentoAuxiliar, "apex/igefe/controloorcamental/setPropostaOrcamentoAux"),
        };

        foreach (var (envio, rota) in envios)
        {
            // Every send gets the same "[1]" and must pass it through unchanged as the body.
            Assert.True(envio("[1]", ref msg));
            Assert.Equal("/prod/" + rota, r.Ultimo.Caminho);
            Assert.Equal("[1]", r.Ultimo.Corpo);
        }
    }

    [Fact]
    public void EnvioTestesFicheiro_uploads_to_the_test_base()
    {
        using var r = new Responder();

        // This upload is expected at the test base under
        // ords/igefe/sync/controloorcamental/setPropostaOrcamento, not at the apex route the JSON
        // proposal send uses.
        Assert.True(contabilidade.EnvioTestesFicheiro(ContabilidadeManager.EndPoint.ControloOrcamentalPropostaOrcamento,
            Responder.Ficheiro("<proposta/>"), "proposta", ref msg));

        Assert.Equal("/testes/ords/igefe/sync/controloorcamental/setPropostaOrcamento", r.Ultimo.Caminho);
        Assert.Contains("<proposta/>", r.Ultimo.Corpo);
    }

    [Fact]
    public void ConsultaOrcamentoAtribuido_reads_the_list_from_the_chosen_environment()
    {
        using var r = new Responder { Corpo = "[{\"valor\":250000.5}]" };

        // The reply is a bare JSON array, read as a list whose single valor is 250000.5; a
        // successful read leaves msg empty.
        Assert.Equal(250000.5m, contabilidade.ConsultaOrcamentoAtribuido(2024, "1101", false, ref msg).Single().valor);
        Assert.Equal("", msg);
        // With false as its third argument this call is expected at the /testes/ base, and the
        // query carries ano and then uo.
        Assert.Equal("/testes/apex/igefe/controloorcamental/getOrcamentoAtribuido?ano=2024&uo=1101", r.Ultimo.Endereco);

        // Status 500 turns msg into the text format Utils.Pedido builds: "Erro: Endpoint:" plus
        // the endpoint, CRLF, then StatusDescription=Internal Server Error.
        r.Status = 500;
        contabilidade.ConsultaOrcamentoAtribuido(2024, "1101", true, ref msg);
        Assert.StartsWith("Erro: Endpoint:apex/igefe/controloorcamental/getOrcamentoAtribuido\r\nStatusDescription=Internal Server Error", msg);
    }

    [Fact]
    public void PedidoExcepcaoFechoMes_reads_the_requests()
    {
        using var r = new Responder { Corpo = "[{\"estado\":\"Aprovado\"}]" };

        // The integer arguments go into the query as plain numbers, in the order uo, nif, ano,
        // mes, tipo, sub_tipo.
        Assert.Equal("Aprovado", contabilidade.PedidoExcepcaoFechoMes(1101, "600000001", 2024, 5, "FECHO", "MES", ref msg).Single().estado);
        Assert.Equal("/prod/apex/igefe/controloorcamental/getExcecaoEncerramento?uo=1101&nif=600000001&ano=2024&mes=5&tipo=FECHO&sub_tipo=MES", r.Ultimo.Endereco);
    }

    [Fact]
    public void GetRequisicoesPagas_pads_the_month()
    {
        using var r = new Responder { Corpo = "{\"items\":[{\"mes\":\"03\"}]}" };

        // Month 3 goes out as mes=03, two digits with a leading zero, and the string mes in the
        // reply keeps "03".
        Assert.Equal("03", contabilidade.GetRequisicoesPagas("1101", 2024, 3, "600000001", ref msg).items.Single().mes);
        Assert.Equal("/prod/apex/igefe/requisicoes/getReqPagas?uo=1101&nif=600000001&ano=2024&mes=03", r.Ultimo.Endereco);
    }

    [Fact]
    public void Commitments_are_read_with_the_full_sync_flag_and_numbers_are_sent()
    {
        using var r = new Responder { Corpo = "{\"items\":[{\"id_pedido\":\"P-001\"}]}" };

        // A fourth argument of false routes to production, and a fifth of true adds
        // Sinc_completa=S after the other three keys.
        Assert.Equal("P-001", contabilidade.GetPedidosCompromissos("1101", "2023/2024", "600000001", false, true).Dados.items.Single().id_pedido);
        Assert.Equal("/prod/ords/igefe/manuais/getPedidosCompromissoEscola?cod_uo=1101&nif=600000001&id_ano_letivo=2023/2024&Sinc_completa=S", r.Ultimo.Endereco);
        contabilidade.GetPedidosCompromissos("1101", "2023/2024", "600000001", true, false);
        // With the full-sync flag false the parameter is left out entirely, so the query lookup
        // gives null.
        Assert.Null(r.Ultimo.Query["Sinc_completa"]);

        r.Corpo = "{\"messages\":[{\"msg\":\"registado\"}]}";
        // With true the EnvioCompromisso object is posted to the test base; only the path and the
        // n_compromisso key are checked.
        Assert.True(contabilidade.EnvioCompromissos("1101", "2023/2024", "600000001", new EnvioCompromisso { n_compromisso = "C9" }, true).Success);
        Assert.Equal("/testes/ords/igefe/manuais/setNumeroCompromissoUO", r.Ultimo.Caminho);
        Assert.Contains("\"n_compromisso\":\"C9\"", r.Ultimo.Corpo);
    }

    [Fact]
    public void EnviaReconciliacaoBancaria_posts_the_balances()
    {
        using var r = new Responder();

        Assert.True(contabilidade.EnviaReconciliacaoBancaria(new ReconcBancaria { saldo_bancario = 100.25m }, false).Success);
        Assert.Equal("/prod/ords/igefe/sync/reconciliacao_bancaria", r.Ultimo.Caminho);
        // A decimal such as 100.25m is written as a bare JSON number.
        Assert.Contains("\"saldo_bancario\":100.25", r.Ultimo.Corpo);
        // RemoveAll acts on the list GetListaCredenciais returns, and the finally block calls
        // Inicializar so later tests find the full list again.
        try
        {
            // The test address takes the test credentials alone.
            CredentialManager.GetListaCredenciais().RemoveAll(c => !c.Testes);
            // Success here shows that a call with testes true finds its credentials among the
            // entries left.
            Assert.True(contabilidade.EnviaReconciliacaoBancaria(new ReconcBancaria(), true).Success);
            Assert.Equal("/testes/ords/igefe/sync/reconciliacao_bancaria", r.Ultimo.Caminho);
        }
        finally { CredentialManager.Inicializar(); }
    }

    [Fact]
    public void GetDocumentoReceita_reads_one_document()
    {
        using var r = new Responder { Corpo = "{\"valor\":540}" };

        // The reply is one JSON object, so Dados is a single DocumentoReceita; the integer nif
        // 600000001 comes before ano in the query.
        Assert.Equal(540m, contabilidade.GetDocumentoReceita("1101", 2024, 600000001, "DR-10").Dados.valor);
        Assert.Equal("/prod/ords/igefe/sync/get_doc_receita?uo=1101&nif=600000001&ano=2024&n_doc=DR-10", r.Ultimo.Endereco);
    }

    [Fact]
    public void GetDisponibilidades_sends_ERedes_as_ACD_and_TODOS_as_an_empty_module()
    {
        using var r = new Responder { Corpo = "{\"items\":[{\"valor\":15000}]}" };

        // ERedes goes out as modulo=ACD, not under its own name.
        Assert.Equal(15000m, contabilidade.GetDisponibilidades("1101", 2024, 3, 600000001, ModuloDisponibilidades.ERedes, false).Dados.items.Single().valor);
        Assert.Equal("/prod/ords/igefe/sync/get_disponibilidades?uo=1101&nif=600000001&ano=2024&mes=3&modulo=ACD", r.Ultimo.Endereco);

        contabilidade.GetDisponibilidades("1101", 2024, 3, 600000001, ModuloDisponibilidades.TODOS, true);
        Assert.EndsWith("&modulo=", r.Ultimo.Endereco);
    }

    [Fact]
    public void Reference_tables_are_read_by_page()
    {
        using var r = new Responder { Corpo = "{\"items\":[{\"codigo\":\"C1\",\"descricao\":\"D\"}]}" };

        // Page 2 with size 50 adds page=2&page_size=50 after ano.
        Assert.Equal("C1", contabilidade.GetClassificadoresEconomicos(2024, true, 2, 50).Dados.items.Single().codigo);
        Assert.Equal("/testes/ords/igefe/adm/get_class_econ?ano=2024&page=2&page_size=50", r.Ultimo.Endereco);

        // 5 March 2024 is written day-month-year with dashes and two-digit day and month, giving
        // data_tabela=05-03-2024.
        Assert.True(contabilidade.GetFontesFinanciamento(new DateTime(2024, 3, 5), false, 1, 10).Success);
        Assert.Equal("/prod/ords/igefe/adm/get_fontes_finan?data_tabela=05-03-2024&page=1&page_size=10", r.Ultimo.Endereco);

        // A null first argument still gives a successful call; only the path is checked, not the
        // query.
        Assert.True(contabilidade.GetAtividades(null, false, 1, 10).Success);
        Assert.Equal("/prod/ords/igefe/adm/get_atividades", r.Ultimo.Caminho);
        // GetAcoes reads the same code-and-description shape as the other tables, here with
        // descricao "D".
        Assert.Equal("D", contabilidade.GetAcoes(false, 1, 10).Dados.items.Single().descricao);
        Assert.Equal("/prod/ords/igefe/adm/get_acoes", r.Ultimo.Caminho);
        Assert.True(contabilidade.GetProgramasMedidas(false, 1, 10).Success);
        Assert.Equal("/prod/ords/igefe/adm/get_programa_medidas", r.Ultimo.Caminho);
    }
}
