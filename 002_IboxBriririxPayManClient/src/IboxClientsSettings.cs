namespace IboxBriririxPayManClient
{
    /// <summary>
    /// The client settings that ISettingsProvider loads and saves.
    /// </summary>
    public class IboxClientsSettings
    {
    }
}
