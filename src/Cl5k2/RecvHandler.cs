/*
 * Locates the parts of a scale reply that the acknowledgement parsers read. GetStartPosition
 * returns the index just after the first '.' that follows a '?'. GetDataPosition searches from
 * there for the first ':' and returns the index after it. Both return 0 when the input is empty or
 * the marker is not found. For the bytes "?A.B:C", the start is 3 and the data position is 5.
 */
namespace Cl5k2
{
    class RecvHandler
    {
        public static int GetStartPosition(byte[] btRecvData, int nRecvSize)
        {
            int nStartPosition = 0;
            if (btRecvData == null || nRecvSize < 1)
            {
                return nStartPosition;
            }

            for (int i = 0; i < nRecvSize; i++)
            {
                if (btRecvData[i] == '?')
                {
                    // The search for '.' begins after the '?', so a '.' before any '?' is ignored.
                    for (int j = i + 1; j < nRecvSize; j++)
                    {
                        if (btRecvData[j] == '.')
                        {
                            nStartPosition = j + 1;
                            break;
                        }
                    }
                    if (nStartPosition > 0)
                    {
                        break;
                    }
                }
            }

            return nStartPosition;
        }

        public static int GetDataPosition(byte[] btRecvData, int nRecvSize)
        {
            int nDataPosition = 0;
            if (btRecvData == null || nRecvSize < 1)
            {
                return nDataPosition;
            }
            int nStartPosition = GetStartPosition(btRecvData, nRecvSize);
            if (nStartPosition < 0 || nStartPosition > nRecvSize)
            {
                return nDataPosition;
            }

            for (int i = nStartPosition; i < nRecvSize; i++)
            {
                if (btRecvData[i] == ':')
                {
                    nDataPosition = i + 1;
                    break;
                }
            }

            return nDataPosition;
        }
    }
}
