/*
 * Pairs an integer id with an integer request number.
 */
namespace WebMoneyPayManClient
{
    public class Number
    {
        public int Id { get; set; }
        public int ReqNum { get; set; }
    }
}
