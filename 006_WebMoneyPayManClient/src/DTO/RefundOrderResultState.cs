/*
 * Pairs a SessionState result with a continue-processing flag.
 */
namespace WebMoneyPayManClient.DTO
{
    public class RefundOrderResultState
    {
        public SessionState ResultState { get; set; }
        public bool ToContinueProcessing { get; set; }
    }
}
