/*
 * Declares the five events that the avatar control raises through its _DAvatarXEvents COM source
 * interface, each with its own delegate type. A client subscribes through _DAvatarXEvents_Event,
 * and the ComEventInterface attribute routes the add and remove calls to the provider type it
 * names.
 */
namespace AvatarLib
{
  using System;
  using System.Runtime.InteropServices;

  /// <summary>
  /// The events of the _DAvatarXEvents source interface as .NET events; _DAvatarXEvents_EventProvider
  /// implements them over the control's connection point.
  /// </summary>
  [ComEventInterface(typeof(_DAvatarXEvents), typeof(_DAvatarXEvents_EventProvider))]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public interface _DAvatarXEvents_Event
  {
    /// <summary>
    /// Each event carries the one argument of its COM event method: a message, a command, an image
    /// path, an emotion id or an error text.
    /// </summary>
    event _DAvatarXEvents_GetSendMessageEventHandler GetSendMessage;
    event _DAvatarXEvents_GetSendCommandEventHandler GetSendCommand;
    event _DAvatarXEvents_GetUserImageEventHandler GetUserImage;
    event _DAvatarXEvents_GetUserEmotionEventHandler GetUserEmotion;
    event _DAvatarXEvents_GetLastAvaErrorEventHandler GetLastAvaError;
  }

  public delegate void _DAvatarXEvents_GetSendMessageEventHandler(string message);

  public delegate void _DAvatarXEvents_GetSendCommandEventHandler(string command);

  public delegate void _DAvatarXEvents_GetUserImageEventHandler(string path);

  /// <summary>
  /// The emotion comes as an integer, with eId as its only name.
  /// </summary>
  public delegate void _DAvatarXEvents_GetUserEmotionEventHandler(int eId);

  public delegate void _DAvatarXEvents_GetLastAvaErrorEventHandler(string err);
}
