/*
 * Makes order ids from milliseconds elapsed since a fixed date and keeps the last one made for
 * later reading.
 */
using System;

namespace WebMoneyPayManClient
{
    public static class OrderGenerator
    {
        private static readonly DateTime HistDate = new DateTime(2017, 11, 1);

        private static long _lastGenerated;

        public static long LastGenerated
        {
            get { return _lastGenerated; }
        }

        public static long Generate()
        {
            // For example, exactly one day after HistDate gives 86,400,000.
            _lastGenerated = Convert.ToInt64(DateTime.Now.Subtract(HistDate).TotalMilliseconds);
            return _lastGenerated;
        }
    }
}
