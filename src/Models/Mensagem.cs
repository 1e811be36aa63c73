/*
 * One server message; its msg key matches the entries of a messages array.
 */
namespace IgefeLIB.Models
{
    public class Mensagem
    {
        public string msg { get; set; }
    }
}
