namespace IgefeLIB.Models
{
    /// <summary>
    /// Same messages list as RespostaEnvio, with no members of its own.
    /// </summary>
    public class RespostaEnvioHorario : RespostaEnvio
    {
    }
}
