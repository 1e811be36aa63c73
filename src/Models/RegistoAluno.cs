/*
 * Plain record of four strings: esc, n_processo, nome and data_nascimento.
 */
namespace IgefeLIB.Models
{
    public class RegistoAluno
    {
        public string esc { get; set; }
        public string n_processo { get; set; }
        public string nome { get; set; }
        public string data_nascimento { get; set; }
    }
}
