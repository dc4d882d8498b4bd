/*
 * Wraps a user's or a contact's info with an integer download priority, and orders such items from
 * highest priority to lowest, with nulls last.
 */
using System;
using System.Collections.Generic;

using Zenmevio.Client.Base;
using Zenmevio.Utils;
using Common = Zenmevio.Common;

namespace WelreTia
{
    /// <summary>
    /// 头像队列中的项类，包含ContactInfo或UserInfo对象，以及优先度信息
    /// </summary>
    internal class PortraitQueueItem
    {
        private PersonalInfoBase _personalInfo;
        private int _priority;

        public PortraitQueueItem(PersonalInfoBase personalInfo, int priority)
        {
            this._personalInfo = personalInfo;
            this._priority = priority;
        }

        public Common.IicUri Uri
        {
            get
            {
                // The URI is read from the owner on each call; anything that is not a ContactInfo
                // is cast to UserInfo.
                if (_personalInfo is ContactInfo)
                {
                    return ((ContactInfo)_personalInfo).Owner.Uri;
                }
                else
                {
                    return ((UserInfo)_personalInfo).Owner.Uri;
                }
            }
        }

        public PersonalInfoBase PersonalInfo
        {
            get { return _personalInfo; }
            set { _personalInfo = value; }
        }

        public int Priority
        {
            get { return _priority; }
            set { _priority = value; }
        }
    }

    internal class PortraitQueueItemCompare : IComparer<PortraitQueueItem>
    {
        #region IComparer<PortraitQueueItem> 成员

        int IComparer<PortraitQueueItem>.Compare(PortraitQueueItem x, PortraitQueueItem y)
        {
            if (x == null)
            {
                // Null items sort after all others, and two nulls compare equal.
                return y != null ? 1 : 0;
            }
            if (y == null)
            {
                return -1;
            }

            // Comparing y to x reverses the order: priorities 0, 100 and 50 sort as 100, 50, 0.
            return
                y.Priority.CompareTo(x.Priority);
        }

        #endregion
    }
}
