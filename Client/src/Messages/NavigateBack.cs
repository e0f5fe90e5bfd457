/*
 * Empty message; App answers it by going back one page in the root frame.
 */
namespace Client.Messages
{
    public class NavigateBack
    {
    }
}
