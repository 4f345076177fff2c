/*
 * Checks PLU packets and replies for each operation: writes whose field records are filtered by
 * the schema and user level, read requests and replies, read one over a serial port, delete all
 * gated by the firmware version, and delete one. Every Send and Recv makes a new LibCl5k2, so
 * tests share no library object. Outcomes are told apart by the packet bytes, by nResult and by
 * the text that a reply puts into strName1.
 */
using System;
using CL5k2_Definition;
using Xunit;
using Zaldetor.Interpreter;
using Zaldetor.Scale.Data.Structure;

namespace Zaldetor.Tests
{
    public class PluTests
    {
        private const CL5k2_SC_DATATYPE PLU = CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU;
        /// <summary>
        /// The header names PLU 123 (7B) in department 1 and the field count is 3; field 01 holds
        /// 01 00, field 06 holds DC 05 00 00 (1500) and field 0A holds APPLE, with sizes as two hex
        /// digits.
        /// </summary>
        private const string READ_REPLY = "W02A0007B,01L002B:N=0003:F=01.57,02:\u0001\u0000F=06.4C,04:\u00DC\u0005\u0000\u0000F=0A.53,05:APPLE";

        private static Plu MakeApple()
        {
            return new Plu { nDepart = 1, nPLU = 123, nPLUType = 1, nUnitPrice = 1500, strName1 = "APPLE" };
        }

        private static byte[] Send(Zaldetor.IConnect scaleConnect, Plu data, ref int nResult, Zaldetor.LibConfig config = null)
        {
            // With no config given, the schema file is read again at user level 1.
            return new LibCl5k2(config ?? Caller.MakeConfig()).GenerateSendData(Caller.LANGUAGE, scaleConnect, data, ref nResult);
        }

        private static Plu Recv(Zaldetor.IConnect scaleConnect, string strReply, ref int nResult)
        {
            byte[] btReply = Caller.Bytes(strReply);
            return (Plu)new LibCl5k2(Caller.MakeConfig()).InterpreteRecvData(Caller.LANGUAGE, scaleConnect, btReply, btReply.Length, ref nResult);
        }

        private static Zaldetor.Ethernet.Client Client(CL5k2_SC_DATATYPE nWorkType, string strVersion = Caller.VERSION)
        {
            return Caller.MakeConnect<Zaldetor.Ethernet.Client>(PLU, nWorkType, strVersion);
        }

        #region Write
        [Fact]
        public void WriteBuildsHeaderFieldRecordsAndCheckByte()
        {
            int nResult = 0;

            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), MakeApple(), ref nResult);

            Assert.Equal(1, nResult);
            // The header ends at the first colon: W02A0007B,01L is 13 bytes, and four hex digits
            // plus the colon make 18.
            int nHeaderSize = Caller.IndexOf(btPacket, ":") + 1;
            Assert.Equal(18, nHeaderSize);
            // The field part lies between the header and the check byte, and its size is the four
            // hex digits after L.
            int nFieldSize = btPacket.Length - nHeaderSize - 1;
            Assert.Equal(string.Format("W02A0007B,01L{0:X4}:", nFieldSize), Caller.Text(btPacket, 0, nHeaderSize));
            // Write records give the size in hex without padding, here 2 for the two-byte
            // department.
            Assert.Equal("F=01.57,2:", Caller.Text(btPacket, nHeaderSize, 10));
            Assert.Equal(new byte[] { 1, 0 }, btPacket[(nHeaderSize + 10)..(nHeaderSize + 12)]);
            // Adding 10 skips the 10-byte record head F=06.4C,4: to reach the price bytes.
            int nPrice = Caller.IndexOf(btPacket, "F=06.4C,4:") + 10;
            Assert.Equal(new byte[] { 0xDC, 0x05, 0, 0 }, btPacket[nPrice..(nPrice + 4)]);
            Assert.True(Caller.IndexOf(btPacket, "F=0A.53,5:APPLE") > 0);
            byte btBcc = 0;
            // The check byte is the XOR of the field part only; the header is not covered.
            for (int i = nHeaderSize; i < btPacket.Length - 1; i++)
            {
                btBcc ^= btPacket[i];
            }
            Assert.Equal(btBcc, btPacket[^1]);
        }

        [Fact]
        public void WriteLeavesOutFieldsTheSchemaOrUserLevelDoesNotAllow()
        {
            Zaldetor.LibConfig config = Caller.MakeConfig(1);
            // Schema keys are decimal field ids, written in packets as hex: removing 10 drops
            // F=0A, level 0 drops field 6, and level 2 is above user level 1, which drops field 5.
            config.GetTableSchema((int)PLU).Remove(10);
            config.GetTableSchema((int)PLU)[6].nLevel = 0;
            config.GetTableSchema((int)PLU)[5].nLevel = 2;
            int nResult = 0;

            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), MakeApple(), ref nResult, config);

            Assert.Equal(-1, Caller.IndexOf(btPacket, "F=0A."));
            Assert.Equal(-1, Caller.IndexOf(btPacket, "F=06."));
            Assert.Equal(-1, Caller.IndexOf(btPacket, "F=05."));
            // Field 8 keeps its level and is still sent.
            Assert.True(Caller.IndexOf(btPacket, "F=08.42,1:") > 0);
        }

        /// <summary>
        /// With data version 170, fields 11 and 13 go out with two bytes; with data version 100,
        /// with one.
        /// </summary>
        [Theory]
        [InlineData("134.04.170.1", "F=11.57,2:", "F=13.57,2:")]
        [InlineData("134.04.100.1", "F=11.42,1:", "F=13.42,1:")]
        public void WriteSendsSellAndPackTimeWidthByDataVersion(string strVersion, string strSellTime, string strPackTime)
        {
            int nResult = 0;

            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD, strVersion), MakeApple(), ref nResult);

            Assert.True(Caller.IndexOf(btPacket, strSellTime) > 0);
            Assert.True(Caller.IndexOf(btPacket, strPackTime) > 0);
        }

        [Fact]
        public void WriteCutsNamesAt54Bytes()
        {
            Plu data = MakeApple();
            data.strName1 = new string('N', 60);
            int nResult = 0;

            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), data, ref nResult);

            // 54 bytes of N remain, and the size 54 is written as hex 36.
            Assert.True(Caller.IndexOf(btPacket, "F=0A.53,36:" + new string('N', 54)) > 0);
            Assert.Equal(-1, Caller.IndexOf(btPacket, new string('N', 55)));
        }

        [Fact]
        public void WriteOfDepartmentZeroGivesNull()
        {
            Plu data = MakeApple();
            data.nDepart = 0;
            int nResult = 0;

            Assert.Null(Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), data, ref nResult));
            Assert.Equal(-1003, nResult);
        }

        [Fact]
        public void WriteReplyWithoutErrorGivesTheTextAfterTheStartMarker()
        {
            int nResult = 0;

            // A reply without an E code gives nResult 1, PLU 1, department 1 and the text after
            // "?01." up to the newline.
            Plu data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), "?01.W02:O001\n", ref nResult);

            Assert.Equal(1, nResult);
            Assert.Equal(1u, data.nPLU);
            Assert.Equal((ushort)1, data.nDepart);
            Assert.Equal("W02:O001", data.strName1);
        }

        /// <summary>
        /// Both an E03 reply and an empty one give W02:E97 and leave nPLU at 0.
        /// </summary>
        [Theory]
        [InlineData("W02:E03\n")]
        [InlineData("")]
        public void WriteReplyWithErrorOrEmptyGivesE97(string strReply)
        {
            int nResult = 0;

            Plu data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), strReply, ref nResult);

            Assert.Equal("W02:E97", data.strName1);
            Assert.Equal(0u, data.nPLU);
        }
        #endregion

        #region Read
        [Fact]
        public void ReadRequestNamesDepartmentAndPlu()
        {
            int nResult = 0;

            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD), MakeApple(), ref nResult);

            // R02F, department 01, PLU 123 as the six hex digits 00007B, then ,00.
            Assert.Equal(Caller.Bytes("R02F0100007B,00\n"), btPacket);
            Assert.Equal(1, nResult);
        }

        [Fact]
        public void ReadReplyFillsThePlu()
        {
            int nResult = 0;

            // The price 1500 is read back from DC 05 00 00, little-endian.
            Plu data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD), READ_REPLY, ref nResult);

            Assert.Equal(1, nResult);
            Assert.Equal(123u, data.nPLU);
            Assert.Equal((ushort)1, data.nDepart);
            Assert.Equal(1500u, data.nUnitPrice);
            Assert.Equal("APPLE", data.strName1);
        }

        [Theory]
        [InlineData("134.04.170.1", "16961")]
        [InlineData("134.04.170.2", "AB")]
        public void ReadPrefixFollowsTheNation(string strVersion, string strPrefix)
        {
            int nResult = 0;

            // Nation 1 reads the bytes AB as the number 0x4241 = 16961; nation 2 keeps them as
            // text.
            Plu data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD, strVersion), "W02A0007B,01L000D:N=0001:F=03.57,02:AB", ref nResult);

            Assert.Equal(strPrefix, data.strPrefix);
        }

        [Theory]
        [InlineData("0000", "R02:E99")]
        [InlineData("FFFF", "R02:E95")]
        public void ReadReplyCountZeroOrAllOnesGivesItsError(string strCount, string strError)
        {
            // Starts at 1 so the test sees the call set it to 0.
            int nResult = 1;

            // N=0000 gives E99 and N=FFFF gives E95, both under R02 and with no PLU.
            Plu data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD), "W02A0007B,01L0000:N=" + strCount + ":", ref nResult);

            Assert.Equal(strError, data.strName1);
            Assert.Equal(0u, data.nPLU);
            Assert.Equal(0, nResult);
        }

        [Fact]
        public void ReadReplyNotStartingWithWGivesE97()
        {
            int nResult = 1;

            // A reply that starts with R gives W02:E97 and nResult 0, whereas the ingredient case
            // keeps the read command's name.
            Plu data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD), "R02:E03\n", ref nResult);

            Assert.Equal("W02:E97", data.strName1);
            Assert.Equal(0u, data.nPLU);
            Assert.Equal(0, nResult);
        }
        #endregion

        #region Read one
        [Fact]
        public void ReadOneOverSerialPortRequestsAndReadsThePlu()
        {
            var scaleConnect = Caller.MakeConnect<Zaldetor.Serial.Port>(PLU, CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOADONE);
            int nResult = 0;

            // Read one sends R13 where read sends R02, and its reply has the same form as
            // READ_REPLY.
            Assert.Equal(Caller.Bytes("R13F0100007B,00\n"), Send(scaleConnect, MakeApple(), ref nResult));
            Plu data = Recv(scaleConnect, READ_REPLY, ref nResult);

            Assert.Equal(1, nResult);
            Assert.Equal(123u, data.nPLU);
            Assert.Equal("APPLE", data.strName1);
        }
        #endregion

        #region Delete all
        /// <summary>
        /// Firmware 134.04 gives the command C43A02 and result 1; 134.03 gives seven zero bytes,
        /// the command's length, and result 0.
        /// </summary>
        [Theory]
        [InlineData("134.04.170.1", "C43A02\n", 1)]
        [InlineData("134.03.170.1", "\0\0\0\0\0\0\0", 0)]
        public void DeleteAllNeedsFirmware13404(string strVersion, string strPacket, int nExpected)
        {
            // The start value -1 shows whether the call writes nResult.
            int nResult = -1;

            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE, strVersion), new Plu(), ref nResult);

            Assert.Equal(Caller.Bytes(strPacket), btPacket);
            Assert.Equal(nExpected, nResult);
        }

        [Fact]
        public void DeleteAllWithShortVersionGivesNull()
        {
            int nResult = -1;

            // A version with no data or nation part gives null and leaves nResult at -1.
            Assert.Null(Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE, "1.2"), new Plu(), ref nResult));
            Assert.Equal(-1, nResult);
        }

        /// <summary>
        /// The byte at index 9 decides: N gives the reply behind C016:, a newline gives W02:O001,
        /// and any other byte gives W02:E97; a reply of only 9 bytes also gives E97 but leaves nPLU
        /// at 0.
        /// </summary>
        [Theory]
        [InlineData("C43A02,00N", "C016:C43A02,00N", 1u)]
        [InlineData("C43A02:OK\n", "W02:O001", 1u)]
        [InlineData("C43A02:OKX", "W02:E97", 1u)]
        [InlineData("C43A02:OK", "W02:E97", 0u)]
        public void DeleteAllReplyIsReadAtIndexNine(string strReply, string strName, uint nPLU)
        {
            int nResult = 0;

            Plu data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE), strReply, ref nResult);

            Assert.Equal(strName, data.strName1);
            Assert.Equal(nPLU, data.nPLU);
        }
        #endregion

        #region Delete one
        [Fact]
        public void DeleteOneSendsBinaryDepartmentAndPluAndReadsItsReply()
        {
            var scaleConnect = Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETEONE);
            int nResult = 0;

            // C43F13, then department 1 as two little-endian bytes and PLU 123 as four, then a
            // newline.
            Assert.Equal(Caller.Bytes("C43F13,\u0001\u0000\u007B\u0000\u0000\u0000\n"), Send(scaleConnect, MakeApple(), ref nResult));
            Assert.Equal(1, nResult);
            // The reply without its newline becomes strName1, and nPLU is set to 1.
            Plu data = Recv(scaleConnect, "C43F13:O00\n", ref nResult);

            Assert.Equal(1u, data.nPLU);
            Assert.Equal("C43F13:O00", data.strName1);
        }
        #endregion
    }
}
