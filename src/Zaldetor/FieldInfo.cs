namespace Zaldetor
{
    /// <summary>
    /// One schema field: it is sent only when nLevel is from 1 to the user level.
    /// </summary>
    public class FieldInfo
    {
        public int nLevel;
    }
}
