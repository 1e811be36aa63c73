/*
 * Reply shape with an items list; each Dados names an ano_let, esc, turma and ano_escolar, all
 * strings.
 */
using System.Collections.Generic;

namespace IgefeLIB.Models
{
    public class TurmasAprovadas
    {
        public List<Dados> items { get; set; }

        public class Dados
        {
            public string ano_let { get; set; }
            public string esc { get; set; }
            public string turma { get; set; }
            public string ano_escolar { get; set; }
        }
    }
}
