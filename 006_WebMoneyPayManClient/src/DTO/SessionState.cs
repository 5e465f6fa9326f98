/*
 * Carries an invoice id, an order id, a QR string and error details for a single session.
 */
namespace WebMoneyPayManClient.DTO
{
    public class SessionState
    {
        public long InvoiceId { get; set; }

        public long OrderId { get; set; }

        public bool IsError { get; set; }

        public string ErrorDescription { get; set; }

        public string QR { get; set; }

        public override string ToString()
        {
            // Only the error fields are printed, and a null ErrorDescription appears as empty
            // text.
            return string.Format("IsError {0} ErrorDescription {1}", IsError, ErrorDescription);
        }
    }
}
