/*
 * Carries ano_let, esc and a list of alunos strings, sent as JSON under these property names.
 */
using System.Collections.Generic;

namespace IgefeLIB.Models
{
    public class AlunosFinalistas
    {
        public string ano_let { get; set; }
        public string esc { get; set; }
        public List<string> alunos { get; set; }
    }
}
