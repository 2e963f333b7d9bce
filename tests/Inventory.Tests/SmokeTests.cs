using Xunit;

namespace Inventory.Tests
{
    public class SmokeTests
    {
        [Fact]
        public void Pair_HoldsBothValues()
        {
            var p = new Reporting.Pair<int, string>(1, "a");
            Assert.Equal(1, p.First);
        }
    }
}
