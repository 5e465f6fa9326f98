/*
 * Matches emvswipeapi_pcwd.EmvOption name for name and number for number.
 */
namespace valsavel_universal
{
    internal enum EmvOption
    {
        START = 0,
        START_WITH_FORCE_ONLINE = 1,
    }
}
