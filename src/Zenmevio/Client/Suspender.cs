/*
 * XML save and load callback shapes, plus a scope helper. A Suspender calls SuspendUpdate when it
 * is built and ResumeUpdate when it is disposed, so a using block brackets a batch of changes.
 * Nothing counts nesting; each Suspender simply pairs one call with the other.
 */
using System;
using System.Xml;

namespace Zenmevio.Client
{
    /// <summary>
    /// 保存配置的回调委托
    /// </summary>
    /// <param name="writer">保存注节点，外部方法返回后会将这些信息保存起来</param>
    public delegate void SavePersistentDelegate(XmlWriter writer);
    /// <summary>
    /// 读取配置的回调委托
    /// </summary>
    /// <param name="reader"></param>
    public delegate void LoadPersistentDelegate(XmlReader reader);

    public interface ISuspendable
    {
        void SuspendUpdate();

        void ResumeUpdate();

        void ForceUpdate();
    }

    /// <summary>
    /// 用于负责支持（自动）Suspend/Resume 模式的使用，要求Suspendable对象必须实现ISuspendable接口
    /// 当生成本结构的一个实例时，会自动调用Suspendable的SuspendUpdate，当这个实例被Dispose时会调用Suspendable的ResumeUpdate。
    /// 此实例分配在栈上时(using()模式)这种机制会非常有效。
    /// </summary>
    public struct Suspender : IDisposable
    {
        /// <summary>
        /// Null only in default(Suspender); disposing such an instance throws
        /// NullReferenceException.
        /// </summary>
        ISuspendable _host;

        /// <summary>
        /// 初始化Suspender结构，将调用Suspendable的SuspendUpdate()方法
        /// </summary>
        /// <param name="host">实现了ISuspendable接口的对象</param>
        public Suspender(ISuspendable host)
        {
            if (null == host)
            {
                throw new ArgumentNullException("host");
            }
            _host = host;
            // Suspends immediately, so the host is suspended for as long as this instance lives
            // before Dispose.
            _host.SuspendUpdate();
        }

        /// <summary>
        /// 用于恢复正常操作，将调用Suspendable的ResumeUpdate()方法
        /// </summary>
        public void Dispose()
        {
            // No guard against a second call. Disposing twice, or disposing a copy of the struct
            // as well, calls ResumeUpdate more than once.
            _host.ResumeUpdate();
        }
    }
}
