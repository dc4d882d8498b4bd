/*
 * Contract for a source of presence values. SensorWorkMode is numbered 1 and 2, so
 * default(SensorWorkMode), which is 0, matches neither mode.
 */
using Zenmevio.Common;

namespace Zenmevio.Client
{
    public enum SensorWorkMode
    {
        PushMode = 1,
        PollMode = 2
    }

    public interface IPresenceSensor
    {
        /// <summary>
        /// Orders sensors against each other.
        /// </summary>
        int Priority { get; }

        string Name { get; }

        void Reset();

        bool Poll();

        MainPresence PresenseValue { get; }

        string PresenceDescription { get; }

        string ExInfo { get; }
    }

}
