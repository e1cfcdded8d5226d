/*
 * Module code of 003 (MMSInterop) that runs without the native library: the checksums and the
 * whitespace test.
 */
using System.Text;
using Xunit;

namespace MyVScan.Tests
{
    public class MMSInteropModuleTests
    {
        [Fact]
        public unsafe void CrcsGiveTheStandardCheckValues()
        {
            byte[] data = Encoding.ASCII.GetBytes("123456789");
            fixed (byte* p = data)
            {
                Assert.Equal(0x29B1, Module1.Crc16(p, 9, 0x1021, 0xFFFF, null, 0));
                Assert.Equal(0x31C3, Module1.Crc16(p, 5, 0x1021, 0, p + 5, 4));     // the pad continues the data
                Assert.Equal(0x89A1897Fu, Module1.Crc32(p, 9, 0x04C11DB7));
            }
        }

        [Theory]
        [InlineData('\t', true)]
        [InlineData('\r', true)]
        [InlineData('\b', false)]
        public void IsSpaceTakesTheWhitespaceCharacters(char ch, bool space)
        {
            Assert.Equal(space, Module1.IsSpace(ch) != 0);
        }
    }
}
