/*
 * Checks that DisciplinasManager downloads the subject catalogue from the production
 * get_disciplinas route served by Responder, keeps it in static state, and answers every lookup
 * from that cached copy. Setting the list to null or to an empty list makes the next read fetch
 * again, and a failed fetch surfaces as an exception.
 */
using IgefeLIB.Models;
using IgefeLIB.Services;
using InovarMais.Core.Shared;

namespace BackEnd.Tests;

public class DisciplinasManagerTests
{
    /// <summary>
    /// Three subjects: one Regular and two Profissional. The first two share misi code 100 and year
    /// 10. The third has a null misi list and an accented description.
    /// </summary>
    private const string Disciplinas = "[" +
        "{\"cod_disciplina\":\"MAT\",\"des_disciplina\":\"Matemática\",\"tipo_ensino\":\"Regular\",\"ano_escolar\":\"10\",\"misi\":[{\"cod_disc_misi\":\"100\"}]}," +
        "{\"cod_disciplina\":\"UFCD0349\",\"des_disciplina\":\"Higiene e Saúde\",\"tipo_ensino\":\"Profissional\",\"ano_escolar\":\"10\",\"misi\":[{\"cod_disc_misi\":\"100\"}]}," +
        "{\"cod_disciplina\":\"UFCD03\",\"des_disciplina\":\"Ética\",\"tipo_ensino\":\"Profissional\",\"ano_escolar\":\"11\",\"misi\":null}]";

    [Fact]
    public void The_catalogue_is_fetched_once_and_searched()
    {
        using var r = new Responder { Corpo = Disciplinas };
        // Clearing the cached list forces the next read to fetch, so this test does not depend on
        // which test ran before it.
        DisciplinasManager.SetListaDisciplinas(null);

        Assert.Equal(3, DisciplinasManager.GetListaDisciplinas().Count);
        Assert.Equal("/prod/ords/igefe/adm/get_disciplinas", r.Ultimo.Caminho);

        // The Alunos app matches "regular" subjects and any other app "profissional" ones.
        Assert.Equal("MAT", DisciplinasManager.GetDisciplina("100", "10", AppItem.Alunos).cod_disciplina);
        // Code "100" with year "10" fits both MAT and UFCD0349, so only the app's teaching type
        // separates them.
        Assert.Equal("UFCD0349", DisciplinasManager.GetDisciplina("100", "10", AppItem.Profissional).cod_disciplina);
        // By module code the first substring match wins.
        Assert.Equal("UFCD0349", DisciplinasManager.GetDisciplina("ufcd03").cod_disciplina);
        // "matemática" finds "Matemática" and "etica" finds only "Ética", so the search has to
        // ignore both case and accents.
        Assert.Equal("MAT", DisciplinasManager.SearchDisciplina("matemática").Single().cod_disciplina);
        Assert.Equal("UFCD03", DisciplinasManager.SearchDisciplina("etica").Single().cod_disciplina);
        Assert.Equal("UFCD03", DisciplinasManager.SearchUFCD("UFCD03").Single().cod_disciplina);
        // Every lookup above was served by the single fetch.
        Assert.Single(r.Pedidos);
    }

    [Fact]
    public void An_empty_list_is_fetched_again_and_a_failed_fetch_throws()
    {
        using var r = new Responder { Corpo = Disciplinas };
        // An empty list counts as not loaded, just like null.
        DisciplinasManager.SetListaDisciplinas(new List<Disciplina>());

        Assert.Equal(3, DisciplinasManager.GetListaDisciplinas().Count);
        Assert.Single(r.Pedidos);

        DisciplinasManager.SetListaDisciplinas(null);
        // With a 500 reply the fetch fails and GetDisciplina throws a plain Exception instead of
        // returning null.
        r.Status = 500;
        var erro = Assert.Throws<Exception>(() => DisciplinasManager.GetDisciplina("MAT"));
        Assert.Equal("Falha no pedido de disciplinas.", erro.Message);
    }
}
