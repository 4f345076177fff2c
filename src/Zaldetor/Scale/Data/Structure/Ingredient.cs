/*
 * An ingredient text record: its number and the text itself.
 */
namespace Zaldetor.Scale.Data.Structure
{
    public class Ingredient : Zaldetor.Scale.Data.IData
    {
        public uint nNo;
        public string strName;
    }
}
