/*
 * Declares the managed side of a COM dispatch control. AvatarXClass creates the control from its
 * class GUID and sends each call to it by DispId through the _DAvatarX interface. _DAvatarXEvents
 * lists the callbacks the control raises back. _DAvatarXEvents_SinkHelper implements that callback
 * interface and passes each incoming call to one delegate field, dropping the call when that field
 * is null. Strings cross the boundary as BSTRs, and integers are passed by value except for one
 * ref parameter.
 */
namespace AvatarLib
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.InteropServices;
  
  
  /// <summary>
  /// With ClassInterfaceType.None, COM callers see only the _DAvatarXEvents interface on this type,
  /// not a generated class interface. FHidden marks the type as hidden in type-library browsers.
  /// </summary>
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FHidden)]
  public sealed class _DAvatarXEvents_SinkHelper : _DAvatarXEvents
  {
    
    /// <summary>
    /// Each of the five delegate fields backs one event method below. They are public so that code
    /// outside the class can attach or clear a handler, and null means no handler.
    /// </summary>
    public _DAvatarXEvents_GetSendMessageEventHandler m_GetSendMessageDelegate;
    
    public _DAvatarXEvents_GetSendCommandEventHandler m_GetSendCommandDelegate;
    
    public _DAvatarXEvents_GetUserImageEventHandler m_GetUserImageDelegate;
    
    public _DAvatarXEvents_GetUserEmotionEventHandler m_GetUserEmotionDelegate;
    
    public _DAvatarXEvents_GetLastAvaErrorEventHandler m_GetLastAvaErrorDelegate;
    
    /// <summary>
    /// The constructor sets this to 0, and no other code in this class reads or writes it.
    /// </summary>
    public int m_dwCookie;
    
    /// <summary>
    /// Receives the string the control sends. With no delegate attached, the method returns and the
    /// message is discarded, and no error goes back to the control.
    /// </summary>
    public void GetSendMessage(string a)
    {
      if ((this.m_GetSendMessageDelegate != null))
      {
        this.m_GetSendMessageDelegate(a);
        return;
      }
    }
    
    /// <summary>
    /// Works the same way as GetSendMessage. A command that arrives while the delegate is null is
    /// lost, not queued.
    /// </summary>
    public void GetSendCommand(string a)
    {
      if ((this.m_GetSendCommandDelegate != null))
      {
        this.m_GetSendCommandDelegate(a);
        return;
      }
    }
    
    /// <summary>
    /// The path string is passed to the handler unchanged. Nothing here checks that it names an
    /// existing file.
    /// </summary>
    public void GetUserImage(string a)
    {
      if ((this.m_GetUserImageDelegate != null))
      {
        this.m_GetUserImageDelegate(a);
        return;
      }
    }
    
    /// <summary>
    /// The int arrives unchanged from the control. No range check is made here, so any value,
    /// including negative ones, reaches the handler.
    /// </summary>
    public void GetUserEmotion(int a)
    {
      if ((this.m_GetUserEmotionDelegate != null))
      {
        this.m_GetUserEmotionDelegate(a);
        return;
      }
    }
    
    /// <summary>
    /// With no handler attached, error text from the control is silently dropped.
    /// </summary>
    public void GetLastAvaError(string a)
    {
      if ((this.m_GetLastAvaErrorDelegate != null))
      {
        this.m_GetLastAvaErrorDelegate(a);
        return;
      }
    }
    
    /// <summary>
    /// Being internal, the constructor lets only code in this assembly create a sink. Every field
    /// starts cleared, so none of the five events reaches a handler until a delegate is assigned.
    /// </summary>
    internal _DAvatarXEvents_SinkHelper()
    {
      this.m_dwCookie = 0;
      this.m_GetSendMessageDelegate = null;
      this.m_GetSendCommandDelegate = null;
      this.m_GetUserImageDelegate = null;
      this.m_GetUserEmotionDelegate = null;
      this.m_GetLastAvaErrorDelegate = null;
    }
  }
  
  /// <summary>
  /// ComImport with this Guid makes new AvatarXClass() ask COM to create the object registered
  /// under that class id, so construction fails at runtime if the class is not registered.
  /// ComSourceInterfaces names _DAvatarXEvents as the event interface, written in the
  /// null-separated, double-null-terminated form the attribute takes.
  /// </summary>
  [ComImport()]
  [Guid("1C2281FB-5DC5-4D8C-8883-72EA0571A512")]
  [ComSourceInterfaces("AvatarLib._DAvatarXEvents\0\0")]
  [ClassInterface(ClassInterfaceType.None)]
  [TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
  public class AvatarXClass : _DAvatarX, AvatarX, _DAvatarXEvents_Event
  {
    
    /// <summary>
    /// These extern methods have no managed body. InternalCall hands each call to the runtime,
    /// which forwards it to the COM object. Each DispId here repeats the one declared on _DAvatarX
    /// for the same method.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2049)]
    public virtual extern void SetUserInfo([MarshalAs(UnmanagedType.BStr)] string fid, [MarshalAs(UnmanagedType.BStr)] string mobile, [MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string birthday, int sex);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2050)]
    public virtual extern void SetCode(int code);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2051)]
    public virtual extern void SetSendMessage([MarshalAs(UnmanagedType.BStr)] string msg);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2052)]
    public virtual extern void SetReceiveMessage([MarshalAs(UnmanagedType.BStr)] string msg);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2053)]
    public virtual extern void SetReceiveCommand([MarshalAs(UnmanagedType.BStr)] string cmd);
    
    /// <summary>
    /// The four ints go in x, y, w, h order. Dispatch passes arguments by position, so swapping two
    /// of them changes which value the control receives.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2054)]
    public virtual extern void SetAvatarRect(int x, int y, int w, int h);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2055)]
    public virtual extern void SetRectType(int isSelf);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2056)]
    public virtual extern void SetFriendInfo([MarshalAs(UnmanagedType.BStr)] string uid, [MarshalAs(UnmanagedType.BStr)] string mobile, [MarshalAs(UnmanagedType.BStr)] string nickname);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2058)]
    public virtual extern void SetVersionInfo([MarshalAs(UnmanagedType.BStr)] string version);
    
    /// <summary>
    /// Because state is ref, the control gets the caller's variable by reference and can write a
    /// value back into it. The list arrives as one BSTR with a separate count argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2059)]
    public virtual extern void SetFriendList([MarshalAs(UnmanagedType.BStr)] string fidlist, ref int state, int count);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2062)]
    public virtual extern void SetToken([MarshalAs(UnmanagedType.BStr)] string token);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2063)]
    public virtual extern void SetUserPresence(int status);
    
    /// <summary>
    /// The length argument is passed separately from userInfoBuf. Nothing here derives it from the
    /// string's own length.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2064)]
    public virtual extern void SetUserInfoEx(int infoID, [MarshalAs(UnmanagedType.BStr)] string userInfoBuf, int length);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2065)]
    public virtual extern void SetUserDataPath([MarshalAs(UnmanagedType.BStr)] string path);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2066)]
    public virtual extern void SetExitDialog(int exitGlobal);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2067)]
    public virtual extern void SetSSOAddress([MarshalAs(UnmanagedType.BStr)] string address);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2068)]
    public virtual extern void SetHomePageKey([MarshalAs(UnmanagedType.BStr)] string key);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2069)]
    public virtual extern void SetAvatarPageKey([MarshalAs(UnmanagedType.BStr)] string key);
    
    /// <summary>
    /// The status is a bare int. No values are defined or checked on this side.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2073)]
    public virtual extern void SetAvaWindowStatus(int s);
    
    /// <summary>
    /// The events are extern too. Adding or removing a handler is done by the runtime, which
    /// connects to the control through the source interface named on the class.
    /// </summary>
    public virtual extern event _DAvatarXEvents_GetSendMessageEventHandler GetSendMessage;
    public virtual extern event _DAvatarXEvents_GetSendCommandEventHandler GetSendCommand;
    public virtual extern event _DAvatarXEvents_GetUserImageEventHandler GetUserImage;
    public virtual extern event _DAvatarXEvents_GetUserEmotionEventHandler GetUserEmotion;
    public virtual extern event _DAvatarXEvents_GetLastAvaErrorEventHandler GetLastAvaError;
  }
  
  /// <summary>
  /// Because the interface is IDispatch-only, every call is made by DispId through
  /// IDispatch::Invoke, not through a vtable. A DispId that differs from the control's own
  /// numbering would reach a different member, or none.
  /// </summary>
  [ComImport()]
  [TypeLibType(TypeLibTypeFlags.FDispatchable)]
  [Guid("01653581-4348-439B-8CFB-2D0F746DD72C")]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface _DAvatarX
  {
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2049)]
    void SetUserInfo([MarshalAs(UnmanagedType.BStr)] string fid, [MarshalAs(UnmanagedType.BStr)] string mobile, [MarshalAs(UnmanagedType.BStr)] string name, [MarshalAs(UnmanagedType.BStr)] string birthday, int sex);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2050)]
    void SetCode(int code);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2051)]
    void SetSendMessage([MarshalAs(UnmanagedType.BStr)] string msg);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2052)]
    void SetReceiveMessage([MarshalAs(UnmanagedType.BStr)] string msg);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2053)]
    void SetReceiveCommand([MarshalAs(UnmanagedType.BStr)] string cmd);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2054)]
    void SetAvatarRect(int x, int y, int w, int h);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2055)]
    void SetRectType(int isSelf);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2056)]
    void SetFriendInfo([MarshalAs(UnmanagedType.BStr)] string uid, [MarshalAs(UnmanagedType.BStr)] string mobile, [MarshalAs(UnmanagedType.BStr)] string nickname);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2058)]
    void SetVersionInfo([MarshalAs(UnmanagedType.BStr)] string version);
    
    /// <summary>
    /// This signature has to match the one on AvatarXClass, including the ref on state, for the
    /// class to implement the interface.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2059)]
    void SetFriendList([MarshalAs(UnmanagedType.BStr)] string fidlist, ref int state, int count);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2062)]
    void SetToken([MarshalAs(UnmanagedType.BStr)] string token);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2063)]
    void SetUserPresence(int status);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2064)]
    void SetUserInfoEx(int infoID, [MarshalAs(UnmanagedType.BStr)] string userInfoBuf, int length);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2065)]
    void SetUserDataPath([MarshalAs(UnmanagedType.BStr)] string path);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2066)]
    void SetExitDialog(int exitGlobal);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2067)]
    void SetSSOAddress([MarshalAs(UnmanagedType.BStr)] string address);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2068)]
    void SetHomePageKey([MarshalAs(UnmanagedType.BStr)] string key);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2069)]
    void SetAvatarPageKey([MarshalAs(UnmanagedType.BStr)] string key);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2073)]
    void SetAvaWindowStatus(int s);
  }
  
  /// <summary>
  /// This is the callback interface the control calls into. Its DispIds 2060, 2061 and 2070 to 2072
  /// sit in gaps of the method numbering used on _DAvatarX.
  /// </summary>
  [ComImport()]
  [Guid("DE7C57E4-E0E9-4C2A-AA47-5DDAF942FEC1")]
  [TypeLibType(TypeLibTypeFlags.FDispatchable)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface _DAvatarXEvents
  {
    
    /// <summary>
    /// [In] marks the argument as flowing from the control to the handler only, so a change the
    /// handler makes to it is not sent back.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2060)]
    void GetSendMessage([In()] [MarshalAs(UnmanagedType.BStr)] string message);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2061)]
    void GetSendCommand([In()] [MarshalAs(UnmanagedType.BStr)] string command);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2070)]
    void GetUserImage([In()] [MarshalAs(UnmanagedType.BStr)] string path);
    
    /// <summary>
    /// The emotion id arrives as a plain int, with no string conversion, and is the only callback
    /// argument that is not a BSTR.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2071)]
    void GetUserEmotion([In()] int eId);
    
    [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall)]
    [DispId(2072)]
    void GetLastAvaError([In()] [MarshalAs(UnmanagedType.BStr)] string err);
  }
}
