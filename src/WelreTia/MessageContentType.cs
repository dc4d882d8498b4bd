/*
 * Message body format: plain text (0) or an HTML fragment (1).
 */
namespace WelreTia
{
    public enum MessageContentType
    {
        TextPlain = 0,
        HtmlFragment = 1
    }
}
