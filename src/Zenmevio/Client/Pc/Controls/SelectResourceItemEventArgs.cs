/*
 * Two EventArgs types that each carry one ResourceInfo. One is for a resource item that was
 * clicked and the other for the item now selected. Each takes the value in its constructor and
 * exposes it through a getter only, so handlers cannot replace it.
 */
using System;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// 单击资源项事件参数
    /// </summary>
    public class SelectResourceItemEventArgs : EventArgs
    {
        #region 资源信息
        //资源信息
        private ResourceInfo _ResInfo;
        /// <summary>
        /// 单击资源项的资源信息
        /// </summary>
        /// 
        public ResourceInfo ResInfo
        {
            get
            {
                return _ResInfo;
            }
        }
        #endregion

        #region 构造器
        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="resInfo">资源信息</param>
        public SelectResourceItemEventArgs(ResourceInfo resInfo)
        {
            // The reference is stored exactly as passed, with no null check, so a handler may
            // receive a null ResInfo.
            _ResInfo = resInfo;
        }
        #endregion

    }

    /// <summary>
    /// 改变项选择事件参数
    /// </summary>
    public class SelectChangedEventArgs : EventArgs
    {
        #region 属性
        private ResourceInfo _ResInfo;
        /// <summary>
        /// 现在被选中的项的资源信息
        /// </summary>
        public ResourceInfo ResInfo
        {
            get
            {
                return _ResInfo;
            }
        }
        #endregion

        #region 构造器

        public SelectChangedEventArgs(ResourceInfo resInfo)
        {
            _ResInfo = resInfo;
        }
        #endregion
    }
}
