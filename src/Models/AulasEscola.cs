/*
 * Plain record of esc, ano_let, turma, cod_disciplina and data, all strings, posted as JSON under
 * these exact names.
 */
namespace IgefeLIB.Models
{
    public class AulasEscola
    {
        public string esc { get; set; }
        public string ano_let { get; set; }
        public string turma { get; set; }
        public string cod_disciplina { get; set; }
        public string data { get; set; }
    }
}
