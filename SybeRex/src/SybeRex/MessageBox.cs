/*
 * Declares a MessageBox class with no members beyond an empty constructor.
 */
namespace SybeRex
{
    public class MessageBox
    {
        public MessageBox()
        {
        }
    }
}
