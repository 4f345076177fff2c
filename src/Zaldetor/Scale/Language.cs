using System;
using System.Text;

namespace Zaldetor.Scale
{
    public static class Language
    {
        static Language()
        {
            // Makes the legacy code pages (1252, 949, ...) available on .NET.
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        /// <summary>
        /// Encodes strText in code page nLanguage.
        /// </summary>
        public static byte[] GetBufferAsCodePage(string strText, int nLanguage)
        {
            return Encoding.GetEncoding(nLanguage).GetBytes(strText);
        }

        /// <summary>
        /// Decodes the bytes up to the first zero byte, or all of them when there is none.
        /// </summary>
        public static string GetStringOfBuffer(byte[] btBuffer)
        {
            int nLength = Array.IndexOf(btBuffer, (byte)0);
            if (nLength < 0)
            {
                nLength = btBuffer.Length;
            }
            return Encoding.Default.GetString(btBuffer, 0, nLength);
        }
    }
}
