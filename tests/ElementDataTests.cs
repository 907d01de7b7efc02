using Welretix.ElementData;
using Xunit;

namespace Welretix.Tests
{
    public class ElementDataTests
    {
        [Fact]
        public void Placeholder()
        {
            Assert.NotNull(LengthUnits.Metres);
        }
    }
}
