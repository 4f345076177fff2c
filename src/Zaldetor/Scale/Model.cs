namespace Zaldetor.Scale
{
    public static class Model
    {
        /// <summary>
        /// The ingredient chunk size: the most that the two-hex-digit "D=" length can carry.
        /// </summary>
        public static int GetIngredientSendSize(int nModel)
        {
            return 255;
        }
    }
}
