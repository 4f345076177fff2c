namespace Zaldetor
{
    public static class CHECKSUM
    {
        /// <summary>
        /// The block check byte: the XOR of nSize bytes from nStart.
        /// </summary>
        public static byte GetBcc(byte[] btData, int nStart, int nSize)
        {
            byte btBcc = 0;
            for (int i = nStart; i < nStart + nSize; i++)
            {
                btBcc ^= btData[i];
            }
            return btBcc;
        }
    }
}
