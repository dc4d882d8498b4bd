using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.ScheduleSmsUI
{
    /// <summary>
    /// Picks the date and the time (to the minute) at which a scheduled SMS is sent.
    /// </summary>
    public class TimeSelector : UserControl
    {
        private readonly DateTimePicker _datePicker;
        private readonly DateTimePicker _timePicker;

        public event EventHandler SelectedTimeChanged;

        public TimeSelector()
        {
            _datePicker = new DateTimePicker();
            _datePicker.Format = DateTimePickerFormat.Custom;
            _datePicker.CustomFormat = "yyyy-MM-dd";
            _datePicker.Location = new Point(0, 6);
            _datePicker.Size = new Size(120, 21);
            _timePicker = new DateTimePicker();
            _timePicker.Format = DateTimePickerFormat.Custom;
            _timePicker.CustomFormat = "HH:mm";
            _timePicker.ShowUpDown = true;
            _timePicker.Location = new Point(126, 6);
            _timePicker.Size = new Size(70, 21);
            _datePicker.ValueChanged += OnPickerChanged;
            _timePicker.ValueChanged += OnPickerChanged;
            Controls.Add(_datePicker);
            Controls.Add(_timePicker);
        }

        /// <summary>
        /// The chosen date and time; seconds are always zero.
        /// </summary>
        public DateTime SelectedTime
        {
            get
            {
                DateTime d = _datePicker.Value.Date;
                DateTime t = _timePicker.Value;
                return new DateTime(d.Year, d.Month, d.Day, t.Hour, t.Minute, 0);
            }
            set
            {
                _datePicker.Value = value.Date;
                _timePicker.Value = value;
            }
        }

        private void OnPickerChanged(object sender, EventArgs e)
        {
            if (SelectedTimeChanged != null)
            {
                SelectedTimeChanged(this, EventArgs.Empty);
            }
        }
    }
}
