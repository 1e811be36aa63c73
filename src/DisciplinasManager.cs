/*
 * Caches the subject list fetched with the non-test Alunos credentials and answers lookups and
 * searches against it. Each lookup calls LoadData first, which fetches only when the cache is null
 * or empty. LoadData throws when credentials are missing or the request fails. SetListaDisciplinas
 * replaces the cache directly.
 */
using InovarMais.Core.Extensions;
using InovarMais.Core.Shared;
using IgefeLIB.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IgefeLIB.Services
{
    public class DisciplinasManager
    {
        #region propriedades

        private static List<Disciplina> myListaDisciplinas;

        #endregion propriedades


        #region funcoes

        public static void LoadData()
        {
            // An empty list counts as not loaded, so an empty response is requested again on every
            // lookup. Passing null or an empty list to SetListaDisciplinas forces a refetch.
            if (myListaDisciplinas == null ||
                (myListaDisciplinas != null && !myListaDisciplinas.Any()))
            {
                FileManager f = new FileManager();

                // Sets the shared test base URL that the test-mode sends in ContabilidadeManager
                // read, and does so only on calls that fetch.
                EndPointManager.BaseUrlTestesNew = "https://itetp24.igefe.mec.pt/";


                var endPoint = "ords/igefe/adm/get_disciplinas";

                //Buscar dados de login
                Credenciais credenciais = CredentialManager.GetCredencialPrograma(Credenciais.Programa.Alunos, Testes: false);

                // With no credentials nothing is loaded, and every lookup throws this exception.
                if (credenciais == null)
                    throw new Exception("As credenciais são inválidas");

                Dictionary<string, string> parametros = new Dictionary<string, string>();
                parametros.Add("username", credenciais.UserName);
                parametros.Add("password", credenciais.Password);

                var GetResponse = Utils.GETdados<List<Disciplina>>(endPoint, false, parametros);

                if (GetResponse.Success)
                    myListaDisciplinas = GetResponse.Dados;
                else
                    throw new Exception("Falha no pedido de disciplinas.");
            }
        }

        public static void SetListaDisciplinas(List<Disciplina> lDisciplinas)
        {
            myListaDisciplinas = lDisciplinas;
        }
        public static Disciplina GetDisciplina(string codDiscMISI, string ano, AppItem app)
        {
            LoadData();

            // Alunos selects regular teaching and every other AppItem selects profissional. The
            // first subject whose lowercased tipo_ensino matches, whose ano_escolar equals ano and
            // which has a misi code equal to codDiscMISI is returned; with no match, the result is
            // null.
            string tipoEnsino = app == AppItem.Alunos ? "regular" : "profissional";

            return myListaDisciplinas.FirstOrDefault(x =>
                !string.IsNullOrWhiteSpace(x.tipo_ensino)
                && x.tipo_ensino.ToLower() == tipoEnsino
                && x.ano_escolar == ano
                && x.misi != null
                && x.misi.Any(f => f.cod_disc_misi == codDiscMISI)
            );
        }
        public static Disciplina GetDisciplina(string codModulo)
        {
            LoadData();

            // A case-insensitive substring match, so a short codModulo can match several codes and
            // only the first in list order is returned.
            return myListaDisciplinas.FirstOrDefault(x => x.cod_disciplina.ToUpper().Contains(codModulo.ToUpper()));
        }

        public static List<Disciplina> GetListaDisciplinas()
        {
            LoadData();

            return myListaDisciplinas;
        }

        public static List<Disciplina> SearchDisciplina(string texto)
        {
            LoadData();

            // The search text and both the code and the description are uppercased and stripped of
            // accents before matching.
            texto = texto.ToUpper().StripAccents();

            return myListaDisciplinas.FindAll(x => x.cod_disciplina.ToUpper().StripAccents().Contains(texto) || x.des_disciplina.ToUpper().StripAccents().Contains(texto));
        }

        public static List<Disciplina> SearchUFCD(string codUFCD)
        {
            LoadData();

            // Only the stored code is normalised, so codUFCD must already be uppercase and
            // unaccented to match.
            return myListaDisciplinas.FindAll(x => x.cod_disciplina.ToUpper().StripAccents() == codUFCD);
        }

        #endregion funcoes
    }
}
