namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// resultados.json: the outcome of the sale, the app's only output.
    /// </summary>
    public class resultado_req
    {
        public string code { get; set; }
        public string message { get; set; }
        public string transactionID { get; set; }
        public string auth { get; set; }
        public string bank { get; set; }
        public string pan { get; set; }
    }
}
