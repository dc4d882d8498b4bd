/*
 * Second step of the scheduled-SMS wizard. It shows the receivers and content from the previous
 * step read-only and lets the user pick a send time, which is checked against server time.
 * UpdateControl fills the fields and GetData validates the chosen time and writes it back. While
 * the control has a parent, a one-minute timer refreshes the label that shows the allowed time
 * range.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Pc.ScheduleSmsUI;
using Zenmevio.Client.Pc.Utils;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    public partial class Step2 : StepControlBase
    {
        /// <summary>
        /// Created in the constructor, started and stopped by ParentChanged, and released in
        /// Dispose.
        /// </summary>
        Timer _timer;

        public Step2(IFrameworkWindow framework)
        {
            InitializeComponent();

            StepNum = 2;

            _framework = framework;

            EnablePrev = true;
            EnableNext = true;

            this.ParentChanged += new EventHandler(Step2_ParentChanged);
            _timeSelector.SelectedTime = GetSelectedTime();
            _timer = new Timer();
            _timer.Tick += new EventHandler(_timer_Tick);
            _timer.Interval = 60000;
        }

        /// <summary>
        /// Rounds server time up to the next multiple of five minutes, then adds 30 minutes. For
        /// 10:07, 7 % 5 = 2 gives +33 and 10:40. For 10:05 the remainder is 0, so it adds the full
        /// 35 and also gives 10:40. Seconds are kept.
        /// </summary>
        private DateTime GetSelectedTime()
        {
            DateTime time = User.ServerTime;

            int timeInterval = 5 - (time.Minute % 5);

            //不足5分钟的，加满5分钟
            return time.AddMinutes(30 + timeInterval);
        }

        void Step2_ParentChanged(object sender, EventArgs e)
        {
            try
            {
                if (_timer == null)
                {
                    return;
                }
                // A null parent means the step was removed from its host, so ticking stops until
                // it is added again.
                if (this.Parent == null)
                {
                    _timer.Stop();
                }
                else
                {
                    _timer.Start();
                }
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
            }
        }

        void _timer_Tick(object sender, EventArgs e)
        {
            UpdateTimePeriod();
        }

        /// <summary>
        /// 重载更新方法,根据群发规则
        /// </summary>
        /// <param name="receivers"></param>
        /// <param name="content"></param>
        public override void UpdateControl(List<Contact> receivers, string content, DateTime sendtime, int afterSend)
        {
            //处理收件人信息
            if (receivers != null && receivers.Count > 0)
            {
                System.Text.StringBuilder sbr = new System.Text.StringBuilder();
                foreach (Contact receiver in receivers)
                {
                    sbr.Append(receiver.DisplayName);
                    sbr.Append(";");
                }
                // Drops the trailing separator, so "A;B;" becomes "A;B".
                if (sbr.Length > 0 && sbr[sbr.Length - 1] == ';')
                {
                    sbr.Remove(sbr.Length - 1, 1);
                }
                _xtxtReceivers.Text = sbr.ToString();

                //更新时间选择
                UpdateTimePeriod();
            }
            else
            {
                // With no receivers the method returns before touching content, so both text boxes
                // keep their earlier text.
                return;
            }

            // Content that is empty or longer than the configured maximum is not shown, and the
            // box keeps whatever it held before.
            if (!string.IsNullOrEmpty(content) && 
                content.Length <= CurrentUser.Configuration.SystemSetting.SysSmsSetting.MaxMsgLenSmsOnline)
            {
                _xtxtContent.Text = content;
            }
        }

        private void UpdateTimePeriod()
        {
            string fileFormat = "yyyy年M月d日 HH:mm";

            // The range shown is 11 minutes to one year after server time. GetData accepts
            // anything strictly after 10 minutes and strictly before one year.
            _xlblTimePeriod.Text = string.Format(" {0} —— {1}",
                User.ServerTime.AddMinutes(11).ToString(fileFormat),
                    User.ServerTime.AddYears(1).ToString(fileFormat));
        }

        /// <summary>
        /// 获取数据接口
        /// </summary>
        /// <param name="receivers"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public override bool GetData(ref List<Contact> receivers, ref string content, ref DateTime sendtime, ref int afterSend)
        {
            // A past or present time gets its own message before the range check, which would
            // reject it too.
            if(_timeSelector.SelectedTime <= User.ServerTime)
            {
                BalloonHelper.ShowBallon(_timeSelector, "您不能设置比当前更早的时间发送定时短信,请重新设定！");

                return false;                
            }

            // Both ends are exclusive, so a time exactly 10 minutes or exactly one year ahead is
            // rejected.
            if(_timeSelector.SelectedTime <= User.ServerTime.AddMinutes(10) ||
                _timeSelector.SelectedTime >= User.ServerTime.AddYears(1))
            {
                BalloonHelper.ShowBallon(_timeSelector, "您设置的定时短信不在规定时间范围之内,请重新设定！");

                return false;
            }

            // Only sendtime is written back; the other ref arguments are left as the caller passed
            // them.
            sendtime = _timeSelector.SelectedTime;

           return true;
        }

        /// <summary>
        /// 清楚当前页面
        /// </summary>
        public override void Clear()
        {
            _xtxtReceivers.Clear();
            _xtxtContent.Clear();
            // Unlike the constructor's default, this time is not rounded to five minutes.
            _timeSelector.SelectedTime = User.ServerTime.AddMinutes(30);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            // Setting the field to null makes any later ParentChanged call return early instead of
            // touching a disposed timer.
            if (_timer != null)
            {
                _timer.Tick -= new EventHandler(_timer_Tick);
                _timer.Dispose();
                _timer = null;
            }
        }
    }
}
