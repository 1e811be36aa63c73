/*
 * Plain record of five strings: esc, ano_let, n_processo, turma and ano_escolar.
 */
namespace IgefeLIB.Models
{
    public class MatriculaAluno
    {
        public string esc { get; set; }
        public string ano_let { get; set; }
        public string n_processo { get; set; }
        public string turma { get; set; }
        public string ano_escolar { get; set; }
    }
}
