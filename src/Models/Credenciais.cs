/*
 * Holds one set of login details: the Programa they serve, a user name and password, and whether
 * they belong to the test environment.
 */
namespace IgefeLIB.Models
{
    public class Credenciais
    {
        public enum Programa
        {
            Contabilidade,
            Alunos,
            Pessoal
        }

        public Programa Progrm { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool Testes { get; set; }

        /// <summary>
        /// Stores each argument as given; empty strings are kept rather than rejected.
        /// </summary>
        public Credenciais(Programa programa, string userName, string password, bool testes)
        {
            Progrm = programa;
            UserName = userName;
            Password = password;
            Testes = testes;
        }
    }
}
