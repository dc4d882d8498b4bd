/*
 * Lets callers close a window and get or set a force-close flag.
 */
namespace Zenmevio.Client.Pc
{
    public interface IForceToCloseWindow
    {
        void CloseWindow();

        bool ForceToCloseWindow { get; set; }
    }
}
