/*
 * Presence sensors expose a current presence value and description that callers read after
 * polling. The base class stores these and sets a Modified flag whenever a protected setter
 * actually changes one of them, and Reset returns the value to offline and clears the flag. The
 * screen saver sensor reads the current user's configuration on each poll. When
 * away-on-screen-saver is enabled, it asks Windows through SystemParametersInfo whether a screen
 * saver is running and reports away or offline.
 */
using System;
using System.Text;
using Zenmevio.Common;
using WelreTia;
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Utils.Win32;
using Microsoft.Win32;

namespace Zenmevio.Client.Pc.Sensor
{
    public class PresenceSensorBase : IPresenceSensor
    {
        private int     _priority;
        private bool    _modified;

        private IFrameworkWindow _frameworkWnd = null;

        private string _name = string.Empty;

        /// <summary>
        /// get the sensor name
        /// </summary>
        public string Name
        {
            get { return _name; }
            internal set { _name = value; }
        }

        private MainPresence _presence = MainPresence.PRESENCESTATUS_OFFLINE;
        private string _desc = string.Empty;

        /// <summary>
        /// Presence information now
        /// </summary>
        public Common.MainPresence PresenseValue
        {
            get { return _presence; }
            protected set
            {
                // Assigning the same value again leaves Modified untouched, so the flag only
                // records real changes since it was last cleared.
                if (_presence != value)
                {
                    _presence = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// get/set the presence description
        ///     will auto trigger Modified flag
        /// </summary>
        public string PresenceDescription
        {
            get { return _desc; }
            protected set
            {
                // string.Equals compares content and accepts nulls, so assigning null while the
                // description is empty still counts as a change.
                if (!string.Equals(_desc, value))
                {
                    _desc = value;
                    Modified = true;
                }
            }
        }

        /// <summary>
        /// extra info
        /// </summary>
        public string ExInfo
        {
            get { return string.Empty; }
        }

        protected PresenceSensorBase(IFrameworkWindow frameworkWnd)
        {
            _frameworkWnd = frameworkWnd;
        }

        protected Form MainForm
        {
            get
            {
                return _frameworkWnd.MainWindow;
            }
        }

        protected Configuration ZenmevioConfig
        {
            get
            {
                // Each access goes through the framework window's account manager, so it uses
                // whichever user is current at that moment.
                return (_frameworkWnd.AccountManager.CurrentUser).Configuration;
            }
        }

        protected bool Modified
        {
            get { return _modified; }
            set
            {
                _modified = value;
            }
        }

        public int Priority
        {
            get { return _priority; }
            internal set { _priority = value; }
        }

        public virtual void Reset()
        {
            // The fields are written directly rather than through the setters, so resetting to
            // offline does not itself set Modified.
            _presence = MainPresence.PRESENCESTATUS_OFFLINE;
            _modified = false;
        }
        
        /// <summary>
        /// The base implementation leaves the value as it is and returns true, the same result the
        /// screen saver sensor gives when its setting is enabled.
        /// </summary>
        public virtual bool Poll()
        {
            return true;
        }

        public override string ToString()
        {
            StringBuilder strBld = new StringBuilder();

            // Unnamed sensors fall back to the runtime type name, giving for example
            // "ScreenSaverSensor: Value=PRESENCESTATUS_AWAY".
            if (string.IsNullOrEmpty(Name))
            {
                strBld.Append(GetType().Name);
            }
            else
            {
                strBld.Append(Name);
            }

            strBld.AppendFormat(": Value={0}", PresenseValue);

            if (!string.IsNullOrEmpty(PresenceDescription))
            {
                strBld.Append(", Description=");
                strBld.Append(PresenceDescription);
            }

            // ExInfo always returns an empty string in this class, so this clause is not appended
            // here.
            if (!string.IsNullOrEmpty(ExInfo))
            {
                strBld.Append(", ExInfo=");
                strBld.Append(ExInfo);
            }

            return strBld.ToString();
        }
    }

    /// <summary>
    /// 屏保 sensor
    /// </summary>
    internal class ScreenSaverSensor : PresenceSensorBase
    {
        /// <summary>
        /// Determines whether a screen saver is currently running on the computer.  
        ///     The pvParam parameter must point to a BOOL variable that receives TRUE if a screen saver is currently running, or FALSE otherwise.
        /// </summary>
        private const uint SPI_GETSCREENSAVERRUNNING = 0x0072;

        public ScreenSaverSensor(IFrameworkWindow frameworkWnd) : base(frameworkWnd) { }

        public override bool Poll()
        {
            try
            {
                // When the setting is off, Poll returns false and leaves the current value as it
                // was.
                if ((bool)ZenmevioConfig.UserSetting.SensorSetting.AwayOnScreenSaver)
                {
                    uint result = 0;
                    // The call's return value reports whether it succeeded, and result receives
                    // nonzero while a screen saver runs. Both must hold to report away, so a
                    // failed call is treated as not running.
                    bool isRunning = NativeMethods.SystemParametersInfo(SPI_GETSCREENSAVERRUNNING, 0, ref result, 0);
                    if (isRunning && result != 0)
                    {
                        PresenseValue = MainPresence.PRESENCESTATUS_AWAY;
                    }
                    else
                    {
                        PresenseValue = MainPresence.PRESENCESTATUS_OFFLINE;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch { }
            
            return true;
        }
    }
}
