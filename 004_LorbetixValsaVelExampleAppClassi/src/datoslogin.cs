namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// Body of the login request.
    /// </summary>
    public class datoslogin
    {
        public string email { get; set; }
        public string password { get; set; }
    }
}
