namespace Zaldetor
{
    /// <summary>
    /// Reads the scale's version string "&lt;main&gt;.&lt;sub&gt;.&lt;data version&gt;.&lt;nation&gt;",
    /// for example "134.04.170.1". A part that is missing or not a number reads as 0.
    /// </summary>
    public static class VERSION
    {
        public static int GetIntMainVer(string strVersion)
        {
            return GetPart(strVersion, 0);
        }

        public static int GetIntSubVer(string strVersion)
        {
            return GetPart(strVersion, 1);
        }

        public static int GetIntDataVer(string strVersion)
        {
            return GetPart(strVersion, 2);
        }

        public static int GetNation(string strVersion)
        {
            return GetPart(strVersion, 3);
        }

        /// <summary>
        /// The firmware version, main and sub as written, for example "134.04".
        /// </summary>
        public static string GetStrFwVer(string strVersion)
        {
            string[] arrPart = (strVersion ?? "").Trim().Split('.');
            return (arrPart.Length > 1) ? arrPart[0] + "." + arrPart[1] : arrPart[0];
        }

        private static int GetPart(string strVersion, int nIndex)
        {
            string[] arrPart = (strVersion ?? "").Trim().Split('.');
            int nValue = 0;
            if (nIndex < arrPart.Length)
            {
                int.TryParse(arrPart[nIndex], out nValue);
            }
            return nValue;
        }
    }
}
