namespace AvatarLib
{
  using System.Runtime.InteropServices;

  /// <summary>
  /// The coclass interface of the avatar control: its dispatch methods and its events.
  /// </summary>
  [ComImport()]
  [Guid("01653581-4348-439B-8CFB-2D0F746DD72C")]
  [CoClass(typeof(AvatarXClass))]
  public interface AvatarX : _DAvatarX, _DAvatarXEvents_Event
  {
  }
}
