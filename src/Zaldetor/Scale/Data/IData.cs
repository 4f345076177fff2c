/*
 * An empty marker interface shared by the Plu and Ingredient records.
 */
namespace Zaldetor.Scale.Data
{
    public interface IData
    {
    }
}
