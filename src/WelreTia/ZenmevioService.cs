/*
 * Describes one service offering with a fixed id, name and description, all stored exactly as
 * passed without checks. Only the subscription flag can change after construction, and only
 * through the internal setter.
 */
namespace WelreTia
{
    public class ZenmevioService
    {
        string _id;
        string _name;
        string _desc;
        bool _subscribed;

        public ZenmevioService(string id, string name, string description, bool subscribed)
        {
            _id = id;
            _name = name;
            _desc = description;
            _subscribed = subscribed;
        }

        /// <summary>
        /// 业务ID
        /// </summary>
        public string ID
        {
            get { return _id; }
        }

        /// <summary>
        /// 业务名称
        /// </summary>
        public string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// 业务描述
        /// </summary>
        public string Description
        {
            get { return _desc; }
        }

        /// <summary>
        /// 是否已订购
        /// </summary>
        public bool Subscribed
        {
            get { return _subscribed; }
            // Only code in the same assembly can change the flag after construction.
            internal set { _subscribed = value; }
        }
    }
}
