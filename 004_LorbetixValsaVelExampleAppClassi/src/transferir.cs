namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// transferencia.json, handed from the form to the listener: a amount, b commerce id,
    /// c token, d cashback.
    /// </summary>
    public class transferir
    {
        public string a { get; set; }
        public string b { get; set; }
        public string c { get; set; }
        public string d { get; set; }
    }
}
