/*
 * Serves as the base for the step controls of a schedule-SMS flow. It keeps a step number and two
 * flags that say whether the previous and next moves are allowed, and raises StepStatusChanged
 * when either flag changes. Derived steps set these through the protected setters and override
 * UpdateControl, Clear and GetData to show or collect receivers, content, send time and the
 * after-send value; the base bodies do nothing. CurrentUser reads the account through _framework
 * at each call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Common;

namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    public class StepControlBase : UserControl
    {
        /// <summary>
        /// Stays 0 until a derived step assigns StepNum; the setter skips equal values.
        /// </summary>
        private int _stepNum;
        private bool _enablePrev;
        private bool _enableNext;
        /// <summary>
        /// Must be assigned by the derived step before CurrentUser is read.
        /// </summary>
        protected IFrameworkWindow _framework;
        private IContainer components;

        public StepControlBase()
        {
        }

        public int StepNum
        {
            get { return _stepNum; }
            protected set
            {
                if (_stepNum == value)
                {
                    return;
                }
                _stepNum = value;
            }
        }

        public bool EnablePrev
        {
            get { return _enablePrev; }
            protected set
            {
                if (_enablePrev == value)
                {
                    return;
                }
                _enablePrev = value;
                // StepStatusChanged is raised only when the value actually changes. StepNum raises
                // nothing.
                OnStepStatusChanged();
            }

        }

        public bool EnableNext
        {
            get { return _enableNext; }
            protected set
            {
                if (_enableNext == value)
                {
                    return;
                }
                _enableNext = value;
                OnStepStatusChanged();
            }
        }
        /// <summary>
        /// Not cached: each read goes through AccountManager, so it follows account switches, and
        /// it throws NullReferenceException while _framework is still null.
        /// </summary>
        protected User CurrentUser
        {
            get { return _framework.AccountManager.CurrentUser; }
        }

        public event EventHandler StepStatusChanged;
        /// <summary>
        /// Passes this control as sender with empty args, so a listener can tell steps apart only
        /// by the sender.
        /// </summary>
        private void OnStepStatusChanged()
        {
            if (StepStatusChanged != null)
            {
                StepStatusChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The base does nothing; derived steps override it to show the given values.
        /// </summary>
        public virtual void UpdateControl(List<Contact> receivers, string content, DateTime sendtime, int afterSend)
        {

        }

        public virtual void Clear()
        {

        }

        /// <summary>
        /// The base leaves all ref arguments untouched and returns true.
        /// </summary>
        public virtual bool GetData(ref List<Contact> receivers, ref string content, ref DateTime sendtime, ref int afterSend)
        {
            return true;
        }

        /// <summary>
        /// components is disposed only when disposing is true and it has been created; the base
        /// control then releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            this.AutoScaleMode = AutoScaleMode.Font;
        }
    }
}
