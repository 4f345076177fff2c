/*
 * Runs three library calls against one Ethernet client that never opens a socket: it builds a PLU
 * write packet, parses a PLU read reply held in memory, and builds an ingredient write chunk by
 * chunk. The connection object is reused, so each step first sets WorkData and WorkType, which
 * pick the record and the operation for the next call. Each call reports through the shared
 * nResult. Packets are printed with Show because they mix text and binary bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using CL5k2_Definition;
using Zaldetor.Interpreter;
using Zaldetor.Scale.Data.Structure;

namespace Zaldetor.Example
{
    /// <summary>
    /// The caller's part: it builds the packets and reads a reply. Moving the bytes to and from
    /// a scale is left out; the reply is held here as a scale would send it.
    /// </summary>
    class Program
    {
        const int LANGUAGE = 1252;

        static void Main()
        {
            var config = new Zaldetor.LibConfig(Path.Combine(AppContext.BaseDirectory, "Cl5k2Schema.csv"), 1);
            var scaleConnect = new Zaldetor.Ethernet.Client { ScaleInfo = new Zaldetor.ScaleInfo(0, "134.04.170.1") };
            var lib = new LibCl5k2(config);
            int nResult = 0;

            Console.WriteLine("1. Write PLU 123 of department 1:");
            scaleConnect.WorkData = (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_PLU;
            scaleConnect.WorkType = (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD;
            var pluSend = new Plu { nDepart = 1, nPLU = 123, nPLUType = 1, nUnitPrice = 1500, strName1 = "APPLE" };
            Console.WriteLine(Show(lib.GenerateSendData(LANGUAGE, scaleConnect, pluSend, ref nResult)) + "  nResult " + nResult);

            Console.WriteLine("2. Read a PLU back from the scale's reply:");
            scaleConnect.WorkType = (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_UPLOAD;
            // The bytes as a scale sends them: department 1 as 01 00, price 1500 as DC 05 00 00
            // (0x05DC, little-endian) and the name APPLE.
            byte[] btReply = Ascii("W02A0007B,01L002B:N=0003:F=01.57,02:").Concat(new byte[] { 0x01, 0x00 })
                .Concat(Ascii("F=06.4C,04:")).Concat(new byte[] { 0xDC, 0x05, 0x00, 0x00 })
                .Concat(Ascii("F=0A.53,05:APPLE")).ToArray();
            // WorkData is still PLU from step 1, so the result is a Plu.
            var pluRecv = (Plu)lib.InterpreteRecvData(LANGUAGE, scaleConnect, btReply, btReply.Length, ref nResult);
            Console.WriteLine(string.Format("department {0}, PLU {1}, name {2}, price {3}  nResult {4}", pluRecv.nDepart, pluRecv.nPLU, pluRecv.strName1, pluRecv.nUnitPrice, nResult));

            Console.WriteLine("3. Write ingredient text 1 in chunks:");
            scaleConnect.WorkData = (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_INGREDIENT;
            scaleConnect.WorkType = (int)CL5k2_SC_DATATYPE.CL5k2_SC_DATATYPE_DOWNLOAD;
            // 33 characters repeated 10 times make 330, so with 255-byte chunks two packets go
            // out: 255 and 75.
            var ingredient = new Ingredient { nNo = 1, strName = string.Concat(Enumerable.Repeat("Wheat flour, water, salt, yeast. ", 10)) };
            // The caller owns the chunk counter: it starts at 0 and rises after each packet while
            // nResult asks to continue.
            scaleConnect.SendCountInOneData = 0;
            do
            {
                byte[] btChunk = lib.GenerateSendData(LANGUAGE, scaleConnect, ingredient, ref nResult);
                Console.WriteLine(string.Format("chunk {0}: {1}  nResult {2}", scaleConnect.SendCountInOneData, Show(btChunk), nResult));
                scaleConnect.SendCountInOneData++;
            }
            while (nResult == (int)CL5k2_RESULT.CL5k2_RESULT_CONTINUE_SC_BUFFER_BC_4KB);
        }

        static byte[] Ascii(string strText)
        {
            return Encoding.ASCII.GetBytes(strText);
        }

        /// <summary>
        /// Printable bytes as text, the rest as [hex].
        /// </summary>
        static string Show(byte[] btData)
        {
            var sbText = new StringBuilder();
            foreach (byte btValue in btData)
            {
                // Only 0x20 to 0x7E print as themselves, so a newline appears as [0A].
                sbText.Append((btValue >= 0x20 && btValue < 0x7F) ? ((char)btValue).ToString() : string.Format("[{0:X2}]", btValue));
            }
            return sbText.ToString();
        }
    }
}
