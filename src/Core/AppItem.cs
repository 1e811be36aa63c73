namespace InovarMais.Core.Shared
{
    /// <summary>
    /// The application a caller belongs to. DisciplinasManager matches "regular" subjects for
    /// Alunos and "profissional" subjects for any other app.
    /// </summary>
    public enum AppItem
    {
        Alunos,
        Profissional
    }
}
