/*
 * Holds an agent id, a POS id and a secret key as plain settable values.
 */
namespace WebMoneyPayManClient
{
    public class ClientSettings
    {
        public int AgentId { get; set; }
        public string PosId { get; set; }
        public string SecretKey { get; set; }
    }
}
