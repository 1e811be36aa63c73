namespace IgefeLIB.Models
{
    public enum ModuloDisponibilidades
    {
        TODOS,
        ACD,
        ERedes
    }
}
