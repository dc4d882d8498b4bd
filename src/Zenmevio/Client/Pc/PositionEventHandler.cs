/*
 * Any void method that takes an object sender and PositionEventArgs can serve as this handler.
 */
namespace Zenmevio.Client.Pc
{
    public delegate void PositionEventHandler(object sender, PositionEventArgs e);
}
