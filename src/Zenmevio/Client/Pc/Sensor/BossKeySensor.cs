using System;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.Sensor
{
    /// <summary>
    /// Reports Away while the boss key has hidden the windows (BossKey.Hidden). One instance serves
    /// the main window, which calls ProcessBossKey each time the boss key toggles.
    /// </summary>
    public class BossKeySensor : PresenceSensorBase
    {
        private static BossKeySensor _instance;
        private static readonly object _syncObj = new object();

        public static BossKeySensor GetInstance(IFrameworkWindow frameworkWnd)
        {
            lock (_syncObj)
            {
                if (_instance == null)
                {
                    if (frameworkWnd == null)
                    {
                        throw new ArgumentNullException("frameworkWnd");
                    }
                    _instance = new BossKeySensor(frameworkWnd);
                }
                return _instance;
            }
        }

        private BossKeySensor(IFrameworkWindow frameworkWnd) : base(frameworkWnd) { }

        /// <summary>
        /// Takes the state that the boss key has just set: hidden shows the user away.
        /// </summary>
        public void ProcessBossKey()
        {
            PresenseValue = BossKey.Hidden ? MainPresence.Away : MainPresence.PRESENCESTATUS_OFFLINE;
        }

        public override bool Poll()
        {
            ProcessBossKey();
            return PresenseValue != MainPresence.PRESENCESTATUS_OFFLINE;
        }
    }
}
