/*
 * Result of a detection step: a pass flag fixed at construction and a replaceable list of
 * DetectResult entries.
 */
using System;
using System.Collections.Generic;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    /// <summary>
    /// 这里表示检测动作不能接着做
    /// The canResume属性现在只使用网络适配器这个action
    /// 所以只有passed = false且CanResume= true的时候
    /// 这个动作才可能中断流程执行
    /// </summary>
    public class DetectEventArgs : EventArgs
    {
        private bool _passed;
        private List<DetectResult> _details;

        /// <summary>
        /// The shorter constructors chain down, so Details starts as an empty list and Passed
        /// defaults to false.
        /// </summary>
        public DetectEventArgs()
            : this(false)
        {
        }

        public DetectEventArgs(bool passed)
            : this(passed, new List<DetectResult>())
        {
        }

        /// <summary>
        /// Stores the given list itself, so null stays null and later changes by the caller show in
        /// Details.
        /// </summary>
        public DetectEventArgs(bool passed, List<DetectResult> details)
        {
            this._passed = passed;
            this._details = details;
        }

        public bool Passed
        {
            get
            {
                return this._passed;
            }
        }

        /// <summary>
        /// 检测动作中出现的信息内容列表
        /// </summary>
        public List<DetectResult> Details
        {
            get
            {
                return this._details;
            }
            set
            {
                this._details = value;
            }
        }
    }
}
