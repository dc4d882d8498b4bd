/*
 * Base for one step of a network check: subclasses override BeginDetectAction, CancelDetectAction
 * and CurrentStage, set NextStage, CanResume and Description through the protected setters, and
 * report completion through FireDetecFinsihedEvent, which raises OnDetectFinished.
 */
using System;

namespace Zenmevio.Client.CommLayer.NetworkDetect
{
    public class DetectAction : IDisposable
    {
        public DetectAction()
        {
        }

        public event EventHandler<DetectEventArgs> OnDetectFinished;
        /// <summary>
        /// 这个属性设置目的是为了提供不用可扩展方法
        /// </summary>
        private DetectData _detectData = new DetectData();
        /// <summary>
        /// Starts with its own DetectData; assigning one instance to several steps lets them share
        /// server lists and settings.
        /// </summary>
        public DetectData DetectData
        {
            get
            {
                return this._detectData;
            }
            set
            {
                this._detectData = value;
            }
        }

        private NetworkDetectStage _nextStage;
        public NetworkDetectStage NextStage
        {
            get
            {
                return this._nextStage;
            }
            protected set
            {
                this._nextStage = value;
            }
        }

        public virtual NetworkDetectStage CurrentStage
        {
            get
            {
                return NetworkDetectStage.NetworkAdapter;
            }
        }
        private bool _canResume;
        public bool CanResume
        {
            get
            {
                return this._canResume;
            }
            protected set
            {
                this._canResume = value;
            }
        }

        private string _description = String.Empty;
        public string Description
        {
            get
            {
                return this._description;
            }
            protected set
            {
                this._description = value;
            }
        }

        /// <summary>
        /// Does nothing here, so a step that does not override it never raises OnDetectFinished.
        /// </summary>
        public virtual void BeginDetectAction()
        {
        }

        public virtual void CancelDetectAction()
        {
        }

        /// <summary>
        /// Raises OnDetectFinished with the given sender rather than this, and does nothing when no
        /// handler is attached.
        /// </summary>
        protected void FireDetecFinsihedEvent(object sender, DetectEventArgs e)
        {
            if (this.OnDetectFinished != null)
            {
                this.OnDetectFinished(sender, e);
            }
        }

        /// <summary>
        /// Releases nothing by default.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }
}
