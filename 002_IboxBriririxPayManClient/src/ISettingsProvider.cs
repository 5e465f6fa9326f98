/*
 * Contract for reading an IboxClientsSettings object through Get and handing one back through
 * Save.
 */
namespace IboxBriririxPayManClient
{
    public interface ISettingsProvider
    {
        IboxClientsSettings Get();

        void Save(IboxClientsSettings toSave);
    }
}
