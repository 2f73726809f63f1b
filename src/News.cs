/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Gold_Ticker
{
    class News
    {
        public News()
        {
        }
    }
}
