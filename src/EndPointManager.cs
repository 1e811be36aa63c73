namespace IgefeLIB.Services
{
    /// <summary>
    /// Shared, mutable base URLs. Changing them at runtime affects every later request.
    /// </summary>
    public static class EndPointManager
    {
        public static string BaseUrlProducao = "https://ws.igefe.mec.pt/";
        public static string BaseUrlProducao_Old = "https://portal.igefe.mec.pt";


        public static string BaseUrlInvovar = "Http://services.example";


        public static string BaseUrlTestesNew = "https://itetp24.igefe.mec.pt/";

        /// <summary>
        /// Alternate base used by the sends made from Windows Server 2003.
        /// </summary>
        public static string BaseUrlFensavia = "http://fensavia.example/";

    }
}
