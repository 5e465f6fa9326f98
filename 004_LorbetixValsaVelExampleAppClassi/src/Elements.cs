namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// Answer of the login request: the session token and the user's id.
    /// </summary>
    public class Elements
    {
        public Payload payload { get; set; }

        public class Payload
        {
            public string token { get; set; }
            public string idUser { get; set; }
        }
    }
}
