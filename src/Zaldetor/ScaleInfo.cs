/*
 * Holds a scale's model number and version string, both fixed at construction and read through
 * getters; the version is in the dotted form that VERSION parses.
 */
namespace Zaldetor
{
    public class ScaleInfo
    {
        private int m_nModel;
        private string m_strVersion;

        public ScaleInfo(int nModel, string strVersion)
        {
            m_nModel = nModel;
            m_strVersion = strVersion;
        }

        public int GetModel()
        {
            return m_nModel;
        }

        public string GetVersion()
        {
            return m_strVersion;
        }
    }
}
