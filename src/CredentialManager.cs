/*
 * Keeps one lazily built, process-wide list of credentials, with a test and a non-test entry for
 * each of Contabilidade, Alunos and Pessoal, and looks entries up by program and test flag. The
 * first lookup builds the list if Inicializar has not run. The base-service credential is built
 * fresh on each call and never taken from the list.
 */
using IgefeLIB.Models;
using System.Collections.Generic;

namespace IgefeLIB.Services
{
    public static class CredentialManager
    {
        #region Propriedades

        private static List<Credenciais> ListaCredenciais = null;


        /// <summary>
        /// Replaces the whole list on each call, so calling it again discards any changes made
        /// through the list that GetListaCredenciais returned.
        /// </summary>
        public static void Inicializar()
        {
            ListaCredenciais = new List<Credenciais>();
            ListaCredenciais.Add(new Credenciais(Credenciais.Programa.Contabilidade, "<USERNAME>", "<PASSWORD>", false));
            ListaCredenciais.Add(new Credenciais(Credenciais.Programa.Contabilidade, "<USERNAME>", "<PASSWORD>", true));

            ListaCredenciais.Add(new Credenciais(Credenciais.Programa.Alunos, "<USERNAME>", "<PASSWORD>", false));
            ListaCredenciais.Add(new Credenciais(Credenciais.Programa.Alunos, "<USERNAME>", "<PASSWORD>", true));


            ListaCredenciais.Add(new Credenciais(Credenciais.Programa.Pessoal, "<USERNAME>", "<PASSWORD>", false));
            ListaCredenciais.Add(new Credenciais(Credenciais.Programa.Pessoal, "<USERNAME>", "<PASSWORD>", true));


        }

        public static List<Credenciais> GetListaCredenciais()
        {
            if (ListaCredenciais == null)
                Inicializar();

            return ListaCredenciais;
        }

        public static Credenciais GetCredencialPrograma(Credenciais.Programa Programa, bool Testes)
        {
            if (ListaCredenciais == null)
                Inicializar();

            // Find returns the first entry whose Progrm and Testes both match, or null when none
            // does, which is the case the shown callers check for.
            return ListaCredenciais.Find(x => x.Progrm == Programa && x.Testes == Testes);
        }

        public static Credenciais GetCredencialBaseService(Credenciais.Programa programa)
        {
            // A new non-test instance for the given program on every call, independent of the
            // list.
            return new Credenciais(programa, "<USERNAME>", "<PASSWORD>", false);
        }
        #endregion Propriedades
    }
}
