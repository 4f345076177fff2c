using System;
using CL5k2_Definition;
using Xunit;
using Zaldetor.Interpreter;
using Zaldetor.Scale.Data.Structure;

namespace Zaldetor.Tests
{
    public class PluTests
    {
        private static Plu MakeApple()
        {
            return new Plu { nDepart = 1, nPLU = 123, nPLUType = 1, nUnitPrice = 1500, strName1 = "APPLE" };
        }

        private static byte[] Write(Zaldetor.LibConfig config, Zaldetor.IConnect scaleConnect, Plu data, ref int nResult)
        {
            return new LibCl5k2(config).GenerateSendData(Caller.LANGUAGE, scaleConnect, data, ref nResult);
        }

        [Fact]
        public void WriteBuildsHeaderFieldRecordsAndCheckByte()
        {
            var scaleConnect = Caller.MakeConnect<Zaldetor.Ethernet.Client>(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU, CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD);
            int nResult = 0;

            byte[] btPacket = Write(Caller.MakeConfig(), scaleConnect, MakeApple(), ref nResult);

            Assert.Equal(1, nResult);
            int nHeaderSize = Caller.IndexOf(btPacket, ":") + 1;
            Assert.Equal(18, nHeaderSize);
            int nFieldSize = btPacket.Length - nHeaderSize - 1;
            Assert.Equal(string.Format("W02A0007B,01L{0:X4}:", nFieldSize), Caller.Text(btPacket, 0, nHeaderSize));
            Assert.Equal("F=01.57,2:", Caller.Text(btPacket, nHeaderSize, 10));
            Assert.Equal(new byte[] { 1, 0 }, btPacket[(nHeaderSize + 10)..(nHeaderSize + 12)]);
            int nPrice = Caller.IndexOf(btPacket, "F=06.4C,4:") + 10;
            Assert.Equal(new byte[] { 0xDC, 0x05, 0, 0 }, btPacket[nPrice..(nPrice + 4)]);
            Assert.True(Caller.IndexOf(btPacket, "F=0A.53,5:APPLE") > 0);
            byte btBcc = 0;
            for (int i = nHeaderSize; i < btPacket.Length - 1; i++)
            {
                btBcc ^= btPacket[i];
            }
            Assert.Equal(btBcc, btPacket[^1]);
        }
    }
}
