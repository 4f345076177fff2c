using System.Collections.Generic;
using System.IO;

namespace Zaldetor
{
    /// <summary>
    /// The field schema and the user level. The schema file has one header line, then rows
    /// "data type,field id,level".
    /// </summary>
    public class LibConfig
    {
        private Dictionary<int, Dictionary<int, Zaldetor.FieldInfo>> m_dicSchema = new Dictionary<int, Dictionary<int, Zaldetor.FieldInfo>>();

        public int UserLevel { get; set; }

        public LibConfig(string strSchemaFile, int nUserLevel)
        {
            UserLevel = nUserLevel;
            string[] arrLine = File.ReadAllLines(strSchemaFile);
            for (int i = 1; i < arrLine.Length; i++)
            {
                string[] arrValue = arrLine[i].Split(',');
                if (arrValue.Length < 3)
                {
                    continue;
                }
                GetTableSchema(int.Parse(arrValue[0]))[int.Parse(arrValue[1])] = new Zaldetor.FieldInfo { nLevel = int.Parse(arrValue[2]) };
            }
        }

        /// <summary>
        /// The live field table of one data type, keyed by field id; empty where the file has none.
        /// </summary>
        public Dictionary<int, Zaldetor.FieldInfo> GetTableSchema(int nDataType)
        {
            if (!m_dicSchema.ContainsKey(nDataType))
            {
                m_dicSchema[nDataType] = new Dictionary<int, Zaldetor.FieldInfo>();
            }
            return m_dicSchema[nDataType];
        }

        /// <summary>
        /// The first nSize bytes of btValue as a little-endian unsigned number.
        /// </summary>
        public static long GetInteager(int nType, int nSize, byte[] btValue)
        {
            long nValue = 0;
            for (int i = nSize - 1; i >= 0; i--)
            {
                nValue = (nValue << 8) | btValue[i];
            }
            return nValue;
        }
    }
}
