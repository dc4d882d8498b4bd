using System;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.sensmon;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Sensor
{
   public class SysLockSensor:PresenceSensorBase,IDisposable
    {
        static SysLockSensor _instance = null;
        static object syncObj = new object();

        public static SysLockSensor GetInstance(IFrameworkWindow ifwnd)
        {
            if (_instance == null)
            {
                lock (syncObj)
                {
                    if (_instance == null)
                    {
                        if (ifwnd == null)
                        {
                            throw new ArgumentNullException("ifwnd should not be null!");
                        }
                        _instance = new SysLockSensor(ifwnd);
                    }
                }
            }
            return _instance;
        }

        Client.Utils.sensmon.sensmon.sens_simple_notify_proc_type m_simple_event_proc;

        private SysLockSensor(IFrameworkWindow iFwnd) : base(iFwnd)
        {
            OperatingSystem osInfo = Environment.OSVersion;

            if (osInfo.Platform == PlatformID.Unix || osInfo.Platform == PlatformID.WinCE || (osInfo.Version.Major>5 || (osInfo.Version.Major==5 && osInfo.Version.Minor>=1)))
            {
                return;
            }

#if !WindowsCE
            try
            {
                m_simple_event_proc = on_event_simple;
                sensmon.simple_subscribe(sensmon.event_id.EVENT_DISPLAYOFF, m_simple_event_proc, IntPtr.Zero);
                sensmon.simple_subscribe(sensmon.event_id.EVENT_DISPLAYON, m_simple_event_proc, IntPtr.Zero);
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException("Failed to subscribing Logon & Logoff events", exc);
            }
#endif
        }

        public void ProccessWndMsg(Message m, sensmon.sens_simple_notify_proc_type callback)
        {
            const int WM_WTSSESSION_CHANGE = 0x2B1;
            const int WTS_SESSION_LOCK = 0x7;
            const int WTS_SESSION_UNLOCK = 0x8;

            if (m.Msg == WM_WTSSESSION_CHANGE)
            {
                switch (m.WParam.ToInt32())
                {
                    case WTS_SESSION_LOCK:
                        callback(sensmon.event_id.EVENT_DISPLAYOFF, IntPtr.Zero);
                        break;
                    case WTS_SESSION_UNLOCK:
                        callback(sensmon.event_id.EVENT_DISPLAYON, IntPtr.Zero);
                        break;
                }
            }
        }


        public static void PrepareEnvironment()
        {
            try
            {
                Microsoft.Win32.RegistryKey notifyKey = Client.Utils.RegistryHelper.OpenOrCreateSubKey(Microsoft.Win32.Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\Winlogon\Notify");

                if (notifyKey != null)
                {
                    try
                    {
                        notifyKey.DeleteSubKeyTree("ZenmevioSensor");
                    }
                    catch (Exception)
                    {
                    }
                    notifyKey.Close();
                }

                string fileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "ZenmevioSensor.dll");
                if (System.IO.File.Exists(fileName))
                {
                    try
                    {
                        System.IO.File.Delete(fileName);
                    }
                    catch (Exception)
                    {
                    }
                }
                OperatingSystem osInfo = Environment.OSVersion;

                if (osInfo.Platform == PlatformID.Unix || osInfo.Platform == PlatformID.WinCE || (osInfo.Version.Major > 5 || (osInfo.Version.Major == 5 && osInfo.Version.Minor >= 1)))
                {
                    return;
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException(exc);
            }
        }

#if !WindowsCE
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] 
        public void on_event_simple(sensmon.event_id id, IntPtr context)
        {
          try
          {
            if (ZenmevioConfig.UserSetting.SensorSetting.AwayOnScreenSaver && id == sensmon.event_id.EVENT_DISPLAYOFF)
            {
              PresenseValue = Common.MainPresence.Away;
            }
            else
            {
              PresenseValue = Common.MainPresence.Online;
            }
          }
          catch { }
        }
#endif
        #region IDisposable 成员

        public void Dispose()
        {
            try
            {
                if(m_simple_event_proc!=null)
                {
                    sensmon.simple_unsubscribe(sensmon.event_id.EVENT_DISPLAYOFF, m_simple_event_proc);
                    sensmon.simple_unsubscribe(sensmon.event_id.EVENT_DISPLAYON, m_simple_event_proc);
                }
            }
            catch (Exception exc)
            {
                ClientLogger.WriteException("Failed to unsubscribing Logon & Logoff events", exc);
            }
        }

        #endregion

        ~SysLockSensor()
        {
            this.Dispose();
        }
    }
}
