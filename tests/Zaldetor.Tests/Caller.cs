/*
 * Shared setup for the tests: each call gives a new config read from the schema file beside the
 * test binaries, and a connection of the chosen kind with its work values and version set. Latin1
 * maps each character from 0 to 255 to one byte, so Bytes and Text carry protocol text with binary
 * bytes both ways, and IndexOf returns a byte offset.
 */
using System;
using System.IO;
using System.Text;
using CL5k2_Definition;

namespace Zaldetor.Tests
{
    /// <summary>
    /// What a calling program sets up: the shipped schema, a connection and the bytes it moves.
    /// </summary>
    static class Caller
    {
        public const int LANGUAGE = 1252;
        /// <summary>
        /// Main 134, sub 04, data version 170, nation 1.
        /// </summary>
        public const string VERSION = "134.04.170.1";

        public static Zaldetor.LibConfig MakeConfig(int nUserLevel = 1)
        {
            return new Zaldetor.LibConfig(Path.Combine(AppContext.BaseDirectory, "Cl5k2Schema.csv"), nUserLevel);
        }

        public static T MakeConnect<T>(CL5k2_SC_DATATYPE nWorkData, CL5k2_SC_DATATYPE nWorkType, string strVersion = VERSION) where T : Zaldetor.Connection, new()
        {
            return new T { WorkData = (int)nWorkData, WorkType = (int)nWorkType, ScaleInfo = new Zaldetor.ScaleInfo(0, strVersion) };
        }

        public static byte[] Bytes(string strText)
        {
            return Encoding.Latin1.GetBytes(strText);
        }

        public static string Text(byte[] btData, int nStart, int nSize)
        {
            return Encoding.Latin1.GetString(btData, nStart, nSize);
        }

        public static int IndexOf(byte[] btData, string strText)
        {
            return Text(btData, 0, btData.Length).IndexOf(strText, StringComparison.Ordinal);
        }
    }
}
