namespace Lorbetix.ValsaVelExampleApp.ClassicDesktop
{
    /// <summary>
    /// bbpbt.json: the name of the Bluetooth device picked last.
    /// </summary>
    public class BTconn
    {
        public string Nombre_Dispositivo { get; set; }
    }
}
