/*
 * Contract for reading and saving client settings and payment types, and for listing Mode values.
 */
namespace WebMoneyPayManClient {
    public interface ISettingsProvider {

        WebMoneyClientSettings Get(bool overrideCache);
        void Save(WebMoneyClientSettings toSave);
        Mode[] GetModesList();
        WebMoneyPaymentTypes GetPaymentTypes();
        void SavePaymentTypes(WebMoneyPaymentTypes pTypes);
    }
}
