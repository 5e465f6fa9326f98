using System;
using ProcessingClient;
using Xunit;

namespace Security.Tests
{
    public class ProcessingClientTests
    {
        [Fact]
        public void UnsetBirthdayBecomesFileTimeMinimumAndASetOneStays()
        {
            var unset = new DiscountCardInfo();
            unset.SetBirthDayFileMinValue();
            Assert.Equal(new DateTime(1601, 1, 1), unset.ClientBirhday);

            var set = new DiscountCardInfo { ClientBirhday = new DateTime(1990, 5, 17) };
            set.SetBirthDayFileMinValue();
            Assert.Equal(new DateTime(1990, 5, 17), set.ClientBirhday);
        }
    }
}
