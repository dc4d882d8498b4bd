/*
 * A year-month-day picker. The year is typed into a digit-only box, and month and day are picked
 * from combo boxes where index 0 is a blank entry and index n holds the number n. Any child edit
 * rebuilds a nullable date through GetSelectedDateTime, stores it through InnerSetDateTime without
 * writing back to the children, and may raise SelectedDateTimeChange. Assigning SelectedDateTime
 * from outside instead writes the value into the children. The day list is resized to the month's
 * length after year or month edits, and a blank year is read as NullYear.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Zenmevio.Client.Utils;

using Zenmevio.Common;
using Zenmevio.Client.Resource;
using Zenmevio.Utils;
namespace Zenmevio.Client.Pc.BizControls
{
    public partial class DateTimeSelectControl : UserControl
    {
        public DateTimeSelectControl()
        {
            InitializeComponent();

            this._minDate = DateTime.MinValue;
            // The default upper bound is today, so future dates resolve to null unless MaxDateTime
            // is raised.
            this._maxDate = DateTime.Today;

            ControlHelper.SetAcceptDigitOnly(this.txtYear, true);
            FillCombox(this.cboMonth, 12);
            FillCombox(this.cboDay, 31);

            // Index 0 is the blank entry, so the control starts with no month or day chosen.
            this.cboMonth.SelectedIndex = 0;
            this.cboDay.SelectedIndex = 0;
        }

        /// <summary>
        /// This year stands in when the year box is empty; LunalAnimal treats a date in this year
        /// as unset.
        /// </summary>
        int _nullYear = 1900;

        public int NullYear
        {
            get { return _nullYear; }
            set { _nullYear = value; }
        }

        private DateTime _minDate;

        public DateTime MinDateTime
        {
            get { return _minDate; }
            set { _minDate = value; }
        }
        private DateTime _maxDate;

        public DateTime MaxDateTime
        {
            get { return _maxDate; }
            set { _maxDate = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedYearText
        {
            get { return this.txtYear.Text; }
            set { this.txtYear.Text = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedMonth
        {
            // The index equals the month number because of the blank entry at index 0, and 0 means
            // no month.
            get { return this.cboMonth.SelectedIndex; }
            set { this.cboMonth.SelectedIndex = value; }
        }
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectedDay
        {
            get { return this.cboDay.SelectedIndex; }
            set { this.cboDay.SelectedIndex = value; }
        }

        private DateTime? _datetime;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DateTime? SelectedDateTime
        {
            get { return this._datetime; }
            // Passing updateChilds as true pushes the value into the year box and combos. The
            // getter only returns the cached value, which child edits keep current.
            set { InnerSetDateTime(value, true); }
        }


        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Horoscope Horoscope
        {
            get
            {
                // Day index 0 means no day was picked, so no sign can be computed.
                if (this.SelectedDay == 0) return Horoscope.NoSet;
                string hor;
                if (this.SelectedDateTime == null || this.SelectedDateTime == null) return Horoscope.NoSet;
                ChineseCalendar chineseCal = new ChineseCalendar(this.SelectedDateTime.Value);
                return (Horoscope)(chineseCal.FormatHoroscope(out hor));
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string LunalAnimal
        {
            get
            {
                if (this.SelectedDay == 0 || (this.SelectedDateTime == null || (this.SelectedDateTime == null || this.SelectedDateTime.Value.Year == NullYear)))
                    return ZENMEVIOEnums.GetEnumDescription(LunarAnimal.NoSet);
                ChineseCalendar chineseCal = new ChineseCalendar(this.SelectedDateTime.Value);
                // Dates outside the lunar calendar's supported range get the NoSet description
                // instead of an animal.
                if (this.SelectedDateTime < chineseCal.MinSupportedDateTime || this.SelectedDateTime > chineseCal.MaxSupportedDateTime)
                    return ZENMEVIOEnums.GetEnumDescription(LunarAnimal.NoSet);
                return chineseCal.LunarAnimal;
            }
        }


        private void InnerSetDateTime(DateTime? value, bool updateChilds)
        {
            InnerSetDateTime(value, updateChilds, false);
        }
        /// <summary>
        /// Returns early when the value is unchanged unless forced. The combo handlers force it, so
        /// each selection raises the event even when the date stays the same, for example null
        /// before and after.
        /// </summary>
        private void InnerSetDateTime(DateTime? value, bool updateChilds, bool forceFireEvent)
        {
            //如果值没有变化
            if (this._datetime == value && !forceFireEvent) return;

            this._datetime = value;
            if (updateChilds)
            {
                if (value != null)
                {
                    DateTime d = (DateTime)value;
                    this.txtYear.Text = d.Year.ToString();
                    // Setting the combo index to the month or day number relies on the blank entry
                    // at index 0.
                    this.SelectedMonth = d.Month;
                    this.SelectedDay = d.Day;
                }
                else
                {
                    this.txtYear.Text = string.Empty;
                    this.SelectedMonth = 0;
                    this.SelectedDay = 0;
                    this._datetime = value;
                }
            }
            OnDateTimeChange();
        }

        public event EventHandler SelectedDateTimeChange;

        public event EventHandler YearTextChange;

        /// <summary>
        /// Month 0 or any 31-day month keeps 31. For February, a valid year decides 28 or 29 (2023
        /// gives 28, 2024 gives 29). An unusable year text allows 29, so a leap day is not removed
        /// before the year is complete.
        /// </summary>
        private void FillDaysOnYearMonthChanged()
        {
            int m = this.SelectedMonth;
            int days = 31;
            switch (m)
            {
                case 4:
                case 6:
                case 9:
                case 11:
                    days = 30;
                    break;
                case 2:
                    int y;
                    if (TryGetSelectedYear(out y))
                    {
                        days = DateTime.IsLeapYear(y) ? 29 : 28;
                    }
                    else
                    {
                        days = 29;
                    }
                    break;
                default:
                    break;
            }
            FillDays(days);
        }

        private void FillDays(int maxDay)
        {
            // Because index 0 is blank, Items.Count - 1 is the highest day currently listed.
            int dayIndex = this.cboDay.SelectedIndex;

            int i = this.cboDay.Items.Count - 1;
            if (i < maxDay)
            {
                // Going from 28 to 31: i goes 28 to 29, 30 and 31, adding each. The loop stops
                // when 31 < 31 fails.
                while (i++ < maxDay)
                {
                    this.cboDay.Items.Add(i);
                }
            }
            else if (i > maxDay)
            {
                // Going from 31 to 28 removes items 31, 30 and 29, leaving entries 0 to 28.
                while (i-- > maxDay)
                {
                    this.cboDay.Items.RemoveAt(i + 1);
                }

                // A day that was at or past the new end, for example 31 when switching to April,
                // is set to the last remaining day.
                if (dayIndex >= maxDay)
                {
                    this.cboDay.SelectedIndex = maxDay;
                }

            }

        }
        /// <summary>
        /// Entry 0 is an empty string standing for "not set"; entries 1 to max are the numbers
        /// themselves.
        /// </summary>
        private void FillCombox(ComboBox cbo, int max)
        {
            cbo.Items.Clear();
            cbo.Items.Add(string.Empty);
            for (int i = 1; i <= max; i++)
            {
                cbo.Items.Add(i);
            }
        }

        /// <summary>
        /// An empty box succeeds with NullYear. Any length other than 4 fails. Four characters must
        /// parse and fall within MinDateTime.Year to MaxDateTime.Year, so with the default maximum,
        /// "2099" fails.
        /// </summary>
        private bool TryGetSelectedYear(out int year)
        {
            year = 0;
            string text = this.txtYear.Text;
            if (text.Length <= 0)
            {
                year = NullYear;
                return true;
            }
            else if (text.Length != 4)
            {
                return false;
            }

            bool b = int.TryParse(text, out year);
            if (b)
            {
                if (year < this.MinDateTime.Year || year > this.MaxDateTime.Year)
                    return false;
            }
            return b;
        }

        private DateTime? GetSelectedDateTime()
        {
            try
            {
                int year, month, day;
                if (!TryGetSelectedYear(out year))
                {
                    if (this.txtYear.Text.Length > 0)
                        return null;
                    else
                        year = NullYear;
                }
                month = this.SelectedMonth;
                day = this.SelectedDay;
                // A blank month or day falls back to 1, so a year alone such as 2000 gives
                // 2000-01-01.
                if (month == 0) month = 1;
                if (day == 0) day = 1;
                DateTime d;

                // Impossible combinations such as 2023-2-30 fail to parse and give null.
                bool b = DateTime.TryParse(string.Format("{0}-{1}-{2}", year, month, day), out d);
                // The full date is range-checked. With MaxDateTime set to today, a later day in
                // the current year gives null even though the year itself passed
                // TryGetSelectedYear.
                if (!b || d < this.MinDateTime || d > this.MaxDateTime) return null;
                return d;

            }
            catch
            {
                return null;
            }
        }

        private void OnDateTimeChange()
        {
            if (SelectedDateTimeChange != null)
                SelectedDateTimeChange(this, EventArgs.Empty);
        }
        private void OnYearTextChange()
        {
            if (YearTextChange != null)
                YearTextChange(this, EventArgs.Empty);
        }

        /// <summary>
        /// Focus on the control moves to the year box with its text selected, so typing replaces
        /// the year.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (this.txtYear != null)
            {
                this.txtYear.SelectAll();
                this.txtYear.Focus();
            }
        }


        #region 按键事件

        private void txtYear_TextChanged(object sender, EventArgs e)
        {
            int year;
            // The day list is refreshed only for a usable year, for example a change from 2024 to
            // 2023 trims February to 28. The date is then rebuilt without touching the children,
            // and YearTextChange fires after every text edit.
            if (TryGetSelectedYear(out year))
            {
                FillDaysOnYearMonthChanged();
            }
            InnerSetDateTime(GetSelectedDateTime(), false);
            OnYearTextChange();

        }
        /// <summary>
        /// 月个数下拉改变时间触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboMonth_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Month and day are blanked together. Clearing the month clears the day, and picking a
            // month while the day is blank selects day 1. The Items.Count checks skip this while
            // the other list is still empty.
            if (this.SelectedMonth == 0 && this.cboDay.Items.Count > 0)
                this.SelectedDay = 0;
            if (this.SelectedDay == 0 && this.SelectedMonth != 0 && this.cboDay.Items.Count > 0)
                this.SelectedDay = 1;
            FillDaysOnYearMonthChanged();
            // Forced, so SelectedDateTimeChange fires on every month selection, even if the
            // resulting date is unchanged.
            InnerSetDateTime(GetSelectedDateTime(), false, true);
        }
        /// <summary>
        /// 日个数下拉改变时间触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboDay_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This mirrors the month handler: a blank day blanks the month, and a day picked with
            // no month selects January.
            if (this.SelectedDay == 0 && this.cboMonth.Items.Count > 0)
                this.SelectedMonth = 0;
            if (this.SelectedMonth == 0 && this.SelectedDay != 0 && this.cboMonth.Items.Count > 0)
                this.SelectedMonth = 1;
            InnerSetDateTime(GetSelectedDateTime(), false, true);
        }

        #endregion

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // Child controls in Controls are disposed by base.Dispose; components holds only the
            // designer's container.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
