/*
 * Kinds of object embedded in a message, with 0 for unknown.
 */
namespace WelreTia
{
    public enum MessageObjectType
    {
        UnKnown = 0,
        CE = 1,
        IMG = 2
    }
}
