/*
 * Any void method that takes an object sender and InvalidateEventArgs can serve as this handler.
 */
namespace Zenmevio.Client.Pc
{
    public delegate void InvalidateEventHandler(object sender, InvalidateEventArgs e);
}
