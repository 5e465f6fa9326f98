/*
 * Holds an invoice's numeric State along with error and cancellation flags. The helper methods
 * classify State: 5, 6 and 12 count as final, and IsConfirmed, IsServerRejected and IsServerError
 * each match exactly one of those three values.
 */
namespace WebMoneyPayManClient.DTO
{
    public class InvoiceState
    {
        public long InvoiceId { get; set; }

        public int State { get; set; }

        public long OrderId { get; set; }

        public long WMID { get; set; }

        public bool IsError { get; set; }

        public string ErrorDescription { get; set; }

        public bool IsCancelled { get; set; }

        public bool IsFinalState()
        {
            switch (State)
            {
                case 5:
                case 6:
                case 12:
                    return true;

                // Every other value, including the default 0, is treated as not final.
                default:
                    return false;
            }
        }

        public bool IsConfirmed()
        {
            return State == 5;
        }


        public bool IsServerRejected()
        {
            return State == 6;
        }


        public bool IsServerError()
        {
            return State == 12;
        }


    }


}
