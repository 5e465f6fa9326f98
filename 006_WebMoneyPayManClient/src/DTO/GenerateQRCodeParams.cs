/*
 * A plain property bag that carries PosId, OrderId, decimal Amount, PType and SecretKey as one
 * object.
 */
namespace WebMoneyPayManClient.DTO
{
    public class GenerateQRCodeParams
    {
        public string PosId { get; set; }
        public long OrderId { get; set; }
        public decimal Amount { get; set; }
        public string PType { get; set; }
        public string SecretKey { get; set; }
    }
}
