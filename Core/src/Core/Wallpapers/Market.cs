/*
 * Wraps a region code, which is sent as the mkt query value.
 */
namespace Core.Wallpapers
{
    public class Market
    {
        public string Name { get; private set; }

        public Market(string name)
        {
            Name = name;
        }
    }
}
