using System.Collections.Generic;

namespace IgefeLIB.Models
{
    /// <summary>
    /// Record of cod_disciplina, des_disciplina, tipo_ensino and ano_escolar strings, with a misi
    /// list whose entries each hold one cod_disc_misi.
    /// </summary>
    public class Disciplina
    {
        public string cod_disciplina { get; set; }
        public string des_disciplina { get; set; }
        public string tipo_ensino { get; set; }
        public string ano_escolar { get; set; }
        public List<Misi> misi { get; set; }

        public class Misi
        {
            public string cod_disc_misi { get; set; }
        }
    }
}
