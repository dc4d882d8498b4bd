/*
 * Components are set up with the host window and an XML config section; IHandleUserStatusSelf
 * exposes just a Handled flag.
 */
using System.Xml;
using Zenmevio.Client.Pc;
namespace Zenmevio.Client.Pc
{
  public interface IInitializable
  {
    void Initialize(IFrameworkWindow framework, XmlNode section);
  }
  public interface IHandleUserStatusSelf
  {
    bool Handled { get; }
  }
}
