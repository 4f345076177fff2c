/*
 * Checks ingredient packets and replies: writes in 255-byte chunks with an XOR check byte, reads
 * of one or more blocks, deletes, and the E97 text given for a failed or empty reply. Most helpers
 * build a new LibCl5k2 on every call, so the counters that link calls are the ones kept on the
 * connection. Expected packets are rebuilt by Chunk, independently of the library.
 */
using System;
using System.Text;
using CL5k2_Definition;
using Xunit;
using Zaldetor.Interpreter;
using Zaldetor.Scale.Data.Structure;

namespace Zaldetor.Tests
{
    public class IngredientTests
    {
        private const CL5k2_SC_DATATYPE INGREDIENT = CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_INGREDIENT;
        private const int NORMAL_SEND = (int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND;
        private const int CONTINUE = (int)CL5k2_RESULT.CL5k2_RESULT_CONTINUE_SC_BUFFER_BC_4KB;

        private static LibCl5k2 MakeLib()
        {
            return new LibCl5k2(Caller.MakeConfig(), (int)INGREDIENT);
        }

        private static Zaldetor.Ethernet.Client Client(CL5k2_SC_DATATYPE nWorkType)
        {
            return Caller.MakeConnect<Zaldetor.Ethernet.Client>(INGREDIENT, nWorkType);
        }

        private static byte[] Send(Zaldetor.IConnect scaleConnect, uint nNo, string strName, ref int nResult)
        {
            return MakeLib().GenerateSendData(Caller.LANGUAGE, scaleConnect, new Ingredient { nNo = nNo, strName = strName }, ref nResult);
        }

        private static Ingredient Recv(Zaldetor.IConnect scaleConnect, string strReply, ref int nResult)
        {
            byte[] btReply = Caller.Bytes(strReply);
            return (Ingredient)MakeLib().InterpreteRecvData(Caller.LANGUAGE, scaleConnect, btReply, btReply.Length, ref nResult);
        }

        /// <summary>
        /// The packet a write chunk must be: header, "D=" length, the chunk, then the XOR of the
        /// "D=" part.
        /// </summary>
        private static byte[] Chunk(uint nNo, string strChunk)
        {
            // Two hex digits of length, a dot, then the text, so a 255-byte chunk gives D=FF.
            byte[] btData = Caller.Bytes(string.Format("D={0:X2}.{1}", strChunk.Length, strChunk));
            byte btBcc = 0;
            foreach (byte btValue in btData)
            {
                btBcc ^= btValue;
            }
            // The number goes in four hex digits and the size of the D= part in three, with the
            // check byte last; for number 1 and SALT the header is W30F01,0001L009: because
            // D=04.SALT is 9 bytes.
            return Caller.Bytes(string.Format("W30F01,{0:X4}L{1:X3}:", nNo, btData.Length) + Caller.Text(btData, 0, btData.Length) + (char)btBcc);
        }

        #region Write
        [Fact]
        public void WriteSendsTheTextWithItsCheckByte()
        {
            int nResult = 0;

            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), 1, "SALT, SUGAR", ref nResult);

            Assert.Equal(Chunk(1, "SALT, SUGAR"), btPacket);
            Assert.Equal(NORMAL_SEND, nResult);
        }

        [Fact]
        public void WriteOfThreeChunksContinuesTwiceThenEnds()
        {
            var scaleConnect = Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD);
            var sbText = new StringBuilder();
            // 600 letters, A to Z repeated, so the chunks are 255, 255 and 90 long.
            for (int i = 0; i < 600; i++)
            {
                sbText.Append((char)('A' + i % 26));
            }
            string strText = sbText.ToString();
            int[] arrExpected = { CONTINUE, CONTINUE, NORMAL_SEND };
            int nResult = 0;

            for (int nCount = 0; nCount < 3; nCount++)
            {
                // Each pass sets the counter itself, and a new library is made for each Send, so
                // the chunk is picked by the counter on the connection.
                scaleConnect.SendCountInOneData = nCount;
                byte[] btPacket = Send(scaleConnect, 0x12, strText, ref nResult);

                Assert.Equal(arrExpected[nCount], nResult);
                // Chunk n starts at n*255: for n = 2 that is offset 510, with 600 - 510 = 90
                // characters left.
                Assert.Equal(Chunk(0x12, strText.Substring(nCount * 255, Math.Min(255, 600 - nCount * 255))), btPacket);
            }
        }

        [Fact]
        public void WriteTurnsPageMarkersIntoFormFeedsAndDropsEmptyPages()
        {
            int nResult = 0;

            // Leading, repeated and trailing markers make no empty page; only the marker between A
            // and B remains, as form feed 0x0C.
            byte[] btPacket = Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), 1, "{{NEW_PAGE}}A{{NEW_PAGE}}{{NEW_PAGE}}B{{NEW_PAGE}}", ref nResult);

            Assert.Equal(Chunk(1, "A\u000CB"), btPacket);
        }

        [Fact]
        public void WriteOfNumberZeroGivesNull()
        {
            int nResult = 0;

            // Number 0 is refused: there is no packet and the result is NORMAL_SEND_FAIL.
            Assert.Null(Send(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD), 0, "SALT", ref nResult));
            Assert.Equal((int)CL5k2_RESULT.CL5k2_RESULT_NORMAL_SEND_FAIL, nResult);
        }

        [Fact]
        public void WriteOverSerialPortThroughFullLibraryReadsItsReply()
        {
            // Uses a serial connection and the one-argument library constructor, unlike the other
            // tests.
            var scaleConnect = Caller.MakeConnect<Zaldetor.Serial.Port>(INGREDIENT, CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD);
            var lib = new LibCl5k2(Caller.MakeConfig());
            // On a positive reply, the text after "?1." up to the newline becomes strName and nNo
            // is set to 1.
            byte[] btReply = Caller.Bytes("?1.W30F01:O01\n");
            int nResult = 0;

            Assert.Equal(Chunk(2, "SALT"), lib.GenerateSendData(Caller.LANGUAGE, scaleConnect, new Ingredient { nNo = 2, strName = "SALT" }, ref nResult));
            var data = (Ingredient)lib.InterpreteRecvData(Caller.LANGUAGE, scaleConnect, btReply, btReply.Length, ref nResult);

            Assert.Equal((int)CL5k2_RESULT.CL5k2_RESULT_INTERPRETE_PROCESS_SUCCESS, nResult);
            Assert.Equal(1u, data.nNo);
            Assert.Equal("W30F01:O01", data.strName);
        }

        /// <summary>
        /// An E03 code is not passed through: both an error reply and an empty one give the command
        /// name with E97 and nNo 0, W30F01 for a write and C41F31,01 for a delete.
        /// </summary>
        [Theory]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD, "W30F01:E03\n", "W30F01:E97")]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD, "", "W30F01:E97")]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE, "C41F31,01:E03\n", "C41F31,01:E97")]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE, "", "C41F31,01:E97")]
        public void ErrorOrEmptyReplyGivesE97(CL5k2_SC_DATATYPE nWorkType, string strReply, string strError)
        {
            int nResult = 0;

            Ingredient data = Recv(Client(nWorkType), strReply, ref nResult);

            Assert.Equal(strError, data.strName);
            Assert.Equal(0u, data.nNo);
        }
        #endregion

        #region Read
        [Theory]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD)]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOADONE)]
        public void ReadRequestNamesNumberAndChunkCount(CL5k2_SC_DATATYPE nWorkType)
        {
            var scaleConnect = Client(nWorkType);
            // This count shows up as the last two hex digits of the request.
            scaleConnect.RecvCountInOneData = 2;
            int nResult = 0;

            // R31F01, then the number 0x12 as 0012 and the count 2 as 02; a read sends no text, so
            // null is passed.
            Assert.Equal(Caller.Bytes("R31F01,001202\n"), Send(scaleConnect, 0x12, null, ref nResult));
            Assert.Equal(NORMAL_SEND, nResult);
        }

        [Fact]
        public void ReadReplyGivesTheWholeText()
        {
            var scaleConnect = Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD);
            int nResult = 0;

            // A single block marked X=FF whose D=05 matches the five bytes of HELLO; the read ends
            // with COMPLETE_DATA.
            Ingredient data = Recv(scaleConnect, "W31F01,0012L00B:X=FF:D=05.HELLO", ref nResult);

            Assert.Equal((int)CL5k2_RESULT.CL5k2_RESULT_COMPLETE_DATA, nResult);
            Assert.Equal(0x12u, data.nNo);
            Assert.Equal("HELLO", data.strName);
        }

        [Fact]
        public void ReadReplyOfTwoBlocksAppendsBoth()
        {
            var scaleConnect = Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOADONE);
            int nResult = 0;

            // Two blocks in one buffer, X=00 then X=FF; their texts join into the 11 characters of
            // HELLO WORLD, and the connection counts 2 blocks.
            Ingredient data = Recv(scaleConnect, "W31F01,0012L00B:X=00:D=05.HELLOW31F01,0012L00C:X=FF:D=06. WORLD", ref nResult);

            Assert.Equal("HELLO WORLD", data.strName);
            Assert.Equal(11, scaleConnect.RecvDataSize);
            Assert.Equal(2, scaleConnect.RecvCountInOneData);
        }

        [Fact]
        public void SecondReadOnOneConnectionGivesOnlyItsOwnText()
        {
            var scaleConnect = Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD);
            int nResult = 0;
            Recv(scaleConnect, "W31F01,0005L00C:X=FF:D=10.Water and pepper", ref nResult);
            // A read leaves its size and block count on the connection, as the test before shows,
            // so the caller zeroes them before the next read.
            scaleConnect.RecvDataSize = 0;
            scaleConnect.RecvCountInOneData = 0;

            // D=03 matches the three bytes of Oil, as the earlier D=10 matched the 16 bytes of
            // Water and pepper.
            Ingredient data = Recv(scaleConnect, "W31F01,0006L00C:X=FF:D=03.Oil", ref nResult);

            Assert.Equal("Oil", data.strName);
            Assert.Equal((int)CL5k2_RESULT.CL5k2_RESULT_COMPLETE_DATA, nResult);
        }

        [Fact]
        public void ReadReplyNotStartingWithWGivesE97()
        {
            // Starts at 1 to show that the call overwrites nResult with UNKNOWN, which is 0.
            int nResult = 1;

            // A reply that begins with R rather than W gives E97 under R31F01, the read command's
            // name.
            Ingredient data = Recv(Client(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD), "R31F01:E03\n", ref nResult);

            Assert.Equal("R31F01:E97", data.strName);
            Assert.Equal((int)CL5k2_RESULT.CL5k2_RESULT_UNKNOWN, nResult);
        }
        #endregion

        #region Delete
        [Theory]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETE)]
        [InlineData(CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DELETEONE)]
        public void DeleteNamesTheNumberAndReadsItsReply(CL5k2_SC_DATATYPE nWorkType)
        {
            var scaleConnect = Client(nWorkType);
            int nResult = 0;

            // The delete packet is C41F31,01 followed by the number 0x12 as 0012, the same for
            // delete one and delete all.
            Assert.Equal(Caller.Bytes("C41F31,010012\n"), Send(scaleConnect, 0x12, null, ref nResult));
            Assert.Equal(NORMAL_SEND, nResult);
            // The reply without its newline becomes strName, and nNo is set to 1.
            Ingredient data = Recv(scaleConnect, "C41F31,01:O00\n", ref nResult);

            Assert.Equal(1u, data.nNo);
            Assert.Equal("C41F31,01:O00", data.strName);
        }
        #endregion
    }
}
