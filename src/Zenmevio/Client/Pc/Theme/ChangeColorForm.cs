/*
 * A small popup for picking an interface colour and window opacity. Nine preset buttons and three
 * custom track bars (hue -180..180, saturation 0..200, brightness -15..15) produce a hue,
 * saturation and brightness triple that is reported through OnTrackbarColorChange. A fourth track
 * bar (0..180) becomes an opacity that is reported through OnTrackbarOpacityChanged and applied to
 * the main window and to the other open forms. Presets and the SavedHSL setter write all three
 * sliders while m_bIsLockedEvent is set, so ChangeColor() sends at most one notification per
 * action. The slider handlers redraw the gradient strips from DefaultColor, so the host should
 * assign DefaultColor before calling DisplayWithActive or DisplayWithoutActive. Opacity changes
 * are held back by a timer while a drag is under way. bChangeModeing and notUsedTransPos carry the
 * state between the slider handler and the timer.
 */
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.Controls;
using Zenmevio.Client.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.Theme
{
    /// <summary>
    /// Builds on PopupWindowEx, whose DisplayWithActive and DisplayWithoutActive do the placing.
    /// The members of the same name in this class call them and then redraw the slider strips.
    /// </summary>
    public class ChangeColorForm : PopupWindowEx
    {
        /// <summary>
        /// Holds all nine presets, including btnBlueColor, which InitializeComponent creates with
        /// Visible = false.
        /// </summary>
        private List<ChangeColorButton> _ButtonList;

        /// <summary>
        /// Designer container that owns transmode_timer. Dispose releases the strip bitmaps only
        /// while it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region 界面标签和按钮控件

        /// <summary>
        /// 默认颜色按钮
        /// </summary>
        private ChangeColorButton btnDefaultColor;

        /// <summary>
        /// 海洋之心颜色按钮
        /// </summary>
        private ChangeColorButton btnBlueColor;

        /// <summary>
        /// 玫瑰之吻颜色按钮
        /// </summary>
        private ChangeColorButton btnRedColor;

        /// <summary>
        /// 粉可爱颜色按钮
        /// </summary>
        private ChangeColorButton btnPinkColor;

        /// <summary>
        /// 动感之橙颜色按钮
        /// </summary>
        private ChangeColorButton btnOrangeColor;

        /// <summary>
        /// 森林探险颜色按钮
        /// </summary>
        private ChangeColorButton btnGreenColor;

        /// <summary>
        /// 紫罗兰颜色按钮
        /// </summary>
        private ChangeColorButton btnVioletColor;

        /// <summary>
        /// 纯黑本色颜色按钮
        /// </summary>
        private ChangeColorButton btnBlackColor;

        /// <summary>
        /// 青涩年代颜色按钮
        /// </summary>
        private ChangeColorButton btnBladeColor;
        
        /// <summary>
        /// 色调拉条
        /// </summary>
        private ChangeColorTrackBar trackBarHue;

        /// <summary>
        /// 饱和度拉条
        /// </summary>
        private ChangeColorTrackBar trackBarSat;

        /// <summary>
        /// 亮度拉条
        /// </summary>
        private ChangeColorTrackBar trackBarLam;
        /// <summary>
        /// Title label. Its bottom edge sets where OnPaintBackground draws the first separator.
        /// </summary>
        private System.Windows.Forms.Label Label_ChangeColor;


        /// <summary>
        /// 换肤链接
        /// </summary>
        private System.Windows.Forms.LinkLabel linkLabelChangeSkin;
        /// <summary>
        /// Caption shown above the transparency slider.
        /// </summary>
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Runs 0..180. Every position maps to an opacity through (255 - Value) / 255, so 0 is
        /// opaque.
        /// </summary>
        private ChangeColorTrackBar trackBarTrans;
        /// <summary>
        /// Used as a one-shot delay: its Tick handler stops it before doing anything else.
        /// </summary>
        private System.Windows.Forms.Timer transmode_timer;

        #endregion

        #region 私有变量
        /// <summary>
        /// 是否锁定拉条事件
        /// </summary>
        private bool m_bIsLockedEvent = false;

        /// <summary>
        /// 色相图
        /// </summary>
        private System.Drawing.Image m_bitmap_hue;

        /// <summary>
        /// 饱和度图
        /// </summary>
        private System.Drawing.Image m_bitmap_sat;

        /// <summary>
        /// 亮度图
        /// </summary>
        private System.Drawing.Image m_bitmap_lum;

        /// <summary>
        /// 透明度图
        /// </summary>
        private System.Drawing.Image m_bitmap_trans;

        /// <summary>
        /// 当前透明度
        /// </summary>
        private double fOpacity = 1.0;
        
        #endregion

        #region 公开变量
        /// <summary>
        /// 界面的默认颜色
        /// </summary>
        private Color m_defaultColor = Color.White;

        /// <summary>
        /// 界面的默认颜色
        /// </summary>
        public Color DefaultColor
        {
            get
            {
                return m_defaultColor;
            }

            // Setting the colour does not redraw any strip. The strips pick it up on the next
            // display call or the next hue change.
            set
            {
                m_defaultColor = value;

                // The guard lets the setter run whether or not the preset button exists. Until the
                // setter runs, that swatch keeps the SystemColors.Control colour that the
                // constructor gave it, not the White stored here.
                if (btnDefaultColor != null)
                {
                    btnDefaultColor.ShowColor = m_defaultColor;
                }
            }
        }

        /// <summary>
        /// 应用透明度
        /// </summary>
        private double m_dSaveOpacity = 1.0;

        /// <summary>
        /// 应用透明度
        /// </summary>
        public double SaveOpacity
        {
            // The property has no getter, so the stored opacity cannot be read back through it.
            set
            {
                m_dSaveOpacity = value;
                // Converts a stored opacity into a slider position: 255 * (1 - opacity). For
                // example, 0.5 gives 127. Anything above 176 snaps to 180, the slider maximum, so
                // a very faint saved value cannot fall outside the slider range.
                if ((int)(255 * (1 - m_dSaveOpacity)) > 176)
                {
                    // For example, 0.2 gives (int)(255 * 0.8) = 204, which is above 176 and
                    // therefore becomes 180.
                    trackBarTrans.Value = 180;
                }
                else
                {
                    // An opacity of 1.0 gives 0, the opaque end of the slider. The cast truncates,
                    // so 0.5 gives 127 and not 128.
                    trackBarTrans.Value = (int)(255 * (1 - m_dSaveOpacity));
                }
            }
        }

        /// <summary>
        /// 应用HSL数据
        /// </summary>
        private string m_strSavedHSL = "0,1,0";

        /// <summary>
        /// 应用HSL数据
        /// </summary>
        public string SavedHSL
        {
            // Expects "hue,saturation,brightness". Hue is taken in slider units, while saturation
            // and brightness are fractions scaled by 100. For example, "20,1.2,0.05" sets the
            // sliders to 20, 120 and 5. A string with other than three parts is ignored.
            set
            {
                // The raw string is stored even when it does not split into three parts.
                m_strSavedHSL = value;

                string[] values = m_strSavedHSL.Split(new char[] { ','});
                // The trackBarHue check guards all three sliders, because they are only written as
                // a group.
                if (values.Length == 3 && trackBarHue != null)
                {
                    // The lock keeps the three assignments from each raising a colour-change
                    // notification. Restoring saved values therefore does not echo back to the
                    // host.
                    m_bIsLockedEvent = true;
                    // A fractional hue is truncated toward zero, so "20.7" sets the slider to 20.
                    trackBarHue.Value = (int)Convert.ToDouble(values[0]);
                    // Values are written without clamping, so a string must already fall inside
                    // the slider ranges after scaling.
                    trackBarSat.Value = (int)(Convert.ToDouble(values[1]) * 100);
                    trackBarLam.Value = (int)(Convert.ToDouble(values[2]) * 100);
                    // The lock is released without a ChangeColor() call, so restoring saved values
                    // sends no notification at all. Any ValueChanged handler that runs under the
                    // lock still redraws its strip; only the ChangeColor() at its end returns
                    // early.
                    m_bIsLockedEvent = false;
                }
            }
        }
        #endregion

        #region 事件

        /// <summary>
        /// 变化
        /// </summary>
        public event EventHandler<ColorChangeEventArgs> OnTrackbarColorChange;

        /// <summary>
        /// 透明度变化
        /// </summary>
        public event EventHandler<OpacityChangeEventArgs> OnTrackbarOpacityChanged;

        /// <summary>
        /// 改变界面风格
        /// </summary>
        public event EventHandler<EventArgs> OnChangeSkin;
        #endregion 事件

        

        

        /// <summary>
        /// 构造函数
        /// </summary>
        public ChangeColorForm(IFrameworkWindow frameworkWin)
        {
            // Kept for fading the main window from the transparency slider.
            FrameWork = frameworkWin;
            // This call is required by the Windows Form Designer.
            InitializeComponent();

            // The handler acts only when the form becomes visible, so hiding it leaves the button
            // states unchanged.
            this.VisibleChanged += new EventHandler(ChangeColorForm_VisibleChanged);

            // 设置（取消）窗口的透明度
            Opacity = 1;

            // The default preset button starts with the system control colour until DefaultColor
            // is assigned.
            btnDefaultColor.ShowColor = SystemColors.Control;
            
            // 颜色初始化
            string[] values = m_strSavedHSL.Split(new char[] { ',' });
            // With the field default "0,1,0" this sets hue 0, saturation 100 and brightness 0. The
            // brightness slider therefore moves off the value 15 it was given by the designer.
            if (values.Length == 3 && trackBarHue != null)
            {
                // Locked so that the initial slider setup raises no colour notification, since no
                // host has subscribed yet.
                m_bIsLockedEvent = true;
                trackBarHue.Value = Convert.ToInt32(values[0]);
                trackBarSat.Value = (int)(Convert.ToDouble(values[1]) * 100);
                trackBarLam.Value = (int)(Convert.ToDouble(values[2]) * 100);
                m_bIsLockedEvent = false;
            }

            // The popup hides as soon as it loses activation, like a dropdown.
            Deactivate += ChangeColorForm_LostFocus;

            if (m_bitmap_lum != null)
            {
                m_bitmap_lum.Dispose();
                m_bitmap_lum = null;
            }
            // The brightness strip is a fixed grey-to-white gradient that does not depend on
            // colour, so it is built once here.
            m_bitmap_lum = new System.Drawing.Bitmap(trackBarLam.Width, 1);
            CreateLumImage(ref m_bitmap_lum);
            trackBarLam.TrackLineImage = m_bitmap_lum;

            // The order of this list does not affect behaviour. It is the set that ResetButton and
            // the visibility handler walk.
            _ButtonList = new List<ChangeColorButton>();
            _ButtonList.Add(btnDefaultColor);
            _ButtonList.Add(btnBlueColor);
            _ButtonList.Add(btnRedColor);
            _ButtonList.Add(btnPinkColor);
            _ButtonList.Add(btnOrangeColor);
            _ButtonList.Add(btnGreenColor);
            _ButtonList.Add(btnVioletColor);
            _ButtonList.Add(btnBlackColor);
            _ButtonList.Add(btnBladeColor);
        }


        /// <summary>
        /// On every show, buttons left in hover or other states go back to Normal. Only the
        /// selected (Pushed) preset keeps its look.
        /// </summary>
        void ChangeColorForm_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged is also raised on Hide, which is what the Deactivate handler does.
            // Only the transition to visible resets the buttons.
            if (this.Visible)
            {
                //判断是否显示？
                //是的话，复位所有按钮显示状态
                foreach (ChangeColorButton button in _ButtonList)
                {
                    // A Pushed preset is left alone, so the last chosen preset still looks
                    // selected when the popup opens again.
                    if (button.MyState != ChangeColorButton.State.Pushed)
                    {
                        button.MyState = ChangeColorButton.State.Normal;
                    }
                }
            }
        }

        /// <summary>
        /// 画外框
        /// </summary>
        private void ChangeColorForm_Paint(object sender, PaintEventArgs e)
        {
            // Paint runs after OnPaintBackground, so this border is drawn over the fades, band and
            // separators. ClientRectangle starts at 0,0, so Right and Bottom equal the client
            // width and height.
            using (Pen borderPen = new Pen(Color.LightGray))
            {
                // Right - 1 and Bottom - 1 keep the one-pixel border inside the client area.
                // DrawRectangle draws one pixel beyond its width and height.
                e.Graphics.DrawRectangle(borderPen,
                       new System.Drawing.Rectangle(this.ClientRectangle.Left,
                           this.ClientRectangle.Top,
                           this.ClientRectangle.Right - 1,
                           this.ClientRectangle.Bottom - 1));
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // Any failure while painting is swallowed, so a style that is only partly loaded
            // leaves the background partly drawn instead of throwing from the paint loop.
            try
            {
                // In the designer, no style instance is consulted, so the form is only filled with
                // a flat colour.
                if (this.DesignMode)
                {
                    using (SolidBrush sb = new SolidBrush(Color.LightSteelBlue))
                    {
                        e.Graphics.FillRectangle(sb, e.ClipRectangle);
                    }
                    return;
                }
                // The shared style supplies the back colour and the two fade images for every
                // paint.
                XImFormStyle currSytle = XImFormStyle.Instance;
                // Without a style, the fill uses this form's BackColor, which InitializeComponent
                // sets to WhiteSmoke.
                if (currSytle == null)
                {
                    using (SolidBrush sb = new SolidBrush(this.BackColor))
                    {
                        e.Graphics.FillRectangle(sb, e.ClipRectangle);
                    }
                    return;
                }

                using (SolidBrush sb = new SolidBrush(currSytle.BackColor))
                {
                    e.Graphics.FillRectangle(sb, e.ClipRectangle);
                }
                // With no top fade, the style provides only the flat colour, so the fades, the
                // bottom band and all three separators are skipped.
                if (currSytle.Back_TopFadeImage == null)
                {
                    // Both fades come from the current style. Below the transparency slider a
                    // plain band is filled so the skin link sits on a flat colour.
                    return;
                }
                Rectangle rcTo = Rectangle.Empty;

                // The top fade is stretched to the full client width at its own height, starting
                // at the top edge.
                rcTo = new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Top, this.ClientRectangle.Width, currSytle.Back_TopFadeImage.Height);
                DrawHelper.DrawStrechImage(e.Graphics, currSytle.Back_TopFadeImage, rcTo);
                // With the designer sizes, the client height is 215 and the slider bottom is 167 +
                // 24 = 191, so this height is 24.
                int rightAreaHeight = this.ClientRectangle.Height - trackBarTrans.Bounds.Bottom;
                // The top of the bottom fade is 215 - H - 24 + 2 = 193 - H for a fade of height H,
                // so the fade ends at y 193, two pixels below the slider.
                rcTo = new Rectangle(this.ClientRectangle.Left, this.ClientRectangle.Bottom - currSytle.Back_BottomFadeImage.Height - rightAreaHeight + 2, this.ClientRectangle.Width, currSytle.Back_BottomFadeImage.Height);
                DrawHelper.DrawStrechImage(e.Graphics, currSytle.Back_BottomFadeImage, rcTo);

                // The flat band starts at y 193, just below the separator drawn under the slider,
                // and covers the skin link at y 195.
                rcTo = new Rectangle(this.ClientRectangle.Left, trackBarTrans.Bounds.Bottom + 2, this.ClientRectangle.Width, this.ClientRectangle.Height - trackBarTrans.Bounds.Bottom);
                using (Brush brs = new SolidBrush(Color.WhiteSmoke))
                {
                    e.Graphics.FillRectangle(brs, rcTo);
                }

                // Each separator is a grey line with a white line one pixel below, which gives an
                // etched look. The three separators sit under the title label, under the bottom
                // row of preset buttons, and under the transparency slider.
                using (Pen DarkLinepen = new Pen(Color.LightGray), WhiteLinePen = new Pen(Color.White))
                {
                    // The lines are inset 4 pixels on the left and 5 on the right; a 124-pixel
                    // client width gives x 4 to 119.
                    int startX = 4, endX = this.ClientRectangle.Width - 5;
                    int startY = 0, endY = startY;
                    // The label bottom is 7 + 12 = 19, so the first line lies at y 24.
                    startY = Label_ChangeColor.Bounds.Bottom + 5;
                    endY = startY;
                    e.Graphics.DrawLine(DarkLinepen, startX, startY, endX, endY);
                    e.Graphics.DrawLine(WhiteLinePen, startX, startY + 1, endX, endY + 1);

                    // The bottom row of presets ends at 57 + 26 = 83, so this line lies at y 88.
                    startY = btnBlackColor.Bounds.Bottom + 5;
                    endY = startY;
                    e.Graphics.DrawLine(DarkLinepen, startX, startY, endX, endY);
                    e.Graphics.DrawLine(WhiteLinePen, startX, startY + 1, endX, endY + 1);

                    // This line sits directly on the slider bottom, with no 5-pixel gap, so its
                    // white line at y 192 meets the flat band that starts at y 193.
                    startY = trackBarTrans.Bounds.Bottom;
                    endY = startY;
                    e.Graphics.DrawLine(DarkLinepen, startX, startY, endX, endY);
                    e.Graphics.DrawLine(WhiteLinePen, startX, startY + 1, endX, endY + 1);
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// The form is hidden, not closed, so it keeps its controls, bitmaps and slider values for
        /// the next time it is shown.
        /// </summary>
        private void ChangeColorForm_LostFocus(object sender, EventArgs e)
        {
            this.Hide();
        }


        //复位所有按钮显示状态
        /// <summary>
        /// 将点击的按钮设为按下状态，其他按下的按钮复位
        /// </summary>
        /// <param name="sender"></param>
        private void ResetButton(object sender)
        {
            // Behaves like a radio group: the clicked preset becomes Pushed and any other Pushed
            // one returns to Normal.
            if (!(sender is ChangeColorButton))
            {
                // Calls from anything other than a preset button change no state.
                return;
            }
            // Buttons are matched by reference against sender.
            foreach (ChangeColorButton button in _ButtonList)
            {
                if (sender == button)
                {
                    button.MyState = ChangeColorButton.State.Pushed;
                }
                else
                {
                    if (button.MyState == ChangeColorButton.State.Pushed)
                    {
                        button.MyState = ChangeColorButton.State.Normal;
                    }
                }
            }
        }

        /// <summary>
        /// -999 means no transparency position is waiting. It lies outside the slider's 0..180
        /// range, so it cannot be mistaken for a real position.
        /// </summary>
        private int notUsedTransPos = -999;
        
        /// <summary>
        /// 默认色彩
        /// </summary>
        private void btnDefaultColor_MouseDown(object sender, MouseEventArgs e)
        {
            // Only a left button press selects a preset. Because this handler runs on press rather
            // than on click, the change takes effect before the button is released.
            if (e.Button != MouseButtons.Left)
                return;
            // The default preset sets the sliders to neutral (no hue shift, saturation 100,
            // brightness 0) without per-slider notifications. It then reports once.
            m_bIsLockedEvent = true;
            // These three values match the "0,1,0" form that SavedHSL parses, so the host receives
            // hue 0, saturation 1 and brightness 0.
            trackBarHue.Value = 0;
            trackBarSat.Value = 100;
            trackBarLam.Value = 0;
            m_bIsLockedEvent = false;

            ChangeColor();
            // The button is marked after the notification, so it turns Pushed even if a subscriber
            // throws nothing back.
            this.ResetButton(sender);
        }

        /// <summary>
        /// 青涩年代
        /// </summary>
        private void btnBladeColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Passes the preset saturation and brightness directly. -999 for either value falls
            // back to the value computed from the preset colour.
            ChangeColor(m_defaultColor, btnBladeColor.ShowColor, 140, 15);
            this.ResetButton(sender);
        }

        /// <summary>
        /// 纯黑本色
        /// </summary>
        private void btnBlackColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Saturation 0 removes the colour and brightness is fixed at 5. Only the hue is
            // derived from the grey swatch.
            ChangeColor(m_defaultColor, btnBlackColor.ShowColor, 0, 5);
            this.ResetButton(sender);
        }

        /// <summary>
        /// 紫罗兰
        /// </summary>
        private void btnVioletColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Saturation is computed from the violet swatch, while brightness is fixed at -4.
            ChangeColor(m_defaultColor, btnVioletColor.ShowColor, -999, -4);
            this.ResetButton(sender);
        }
        /// <summary>
        /// 森林探险
        /// </summary>
        private void btnGreenColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Saturation is fixed at 170. Brightness comes from the difference in value between
            // the swatch and m_defaultColor.
            ChangeColor(m_defaultColor, btnGreenColor.ShowColor, 170, -999);
            this.ResetButton(sender);
        }

        /// <summary>
        /// 动感之橙
        /// </summary>
        private void btnOrangeColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // The only preset other than Blade that fixes both values: saturation 200 is the top
            // of the slider range, and brightness 12 is near its top.
            ChangeColor(m_defaultColor, btnOrangeColor.ShowColor, 200, 12);
            this.ResetButton(sender);
        }
        /// <summary>
        /// 粉可爱
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPinkColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Saturation is fixed at 130, and brightness is computed as for the other -999
            // presets.
            ChangeColor(m_defaultColor, btnPinkColor.ShowColor, 130, -999);
            this.ResetButton(sender);
        }

        /// <summary>
        /// 玫瑰之吻
        /// </summary>
        private void btnRedColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // Saturation 100 leaves the level unscaled, and brightness is computed from the
            // colour.
            ChangeColor(m_defaultColor, btnRedColor.ShowColor, 100, -999);
            this.ResetButton(sender);
        }

        /// <summary>
        /// 海洋之心
        /// </summary>
        private void btnBlueColor_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            // InitializeComponent hides this button, so a user cannot normally press it to reach
            // this handler.
            ChangeColor(m_defaultColor, btnBlueColor.ShowColor, 180, -999);
            this.ResetButton(sender);
        }

        #region 拉条事件响应
        /// <summary>
        /// 色调
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">拉条值</param>
        private void trackBarHue_ValueChanged(object sender, decimal e)
        {
            // The saturation strip depends on the current hue, so it is rebuilt whenever the hue
            // changes. The transparency strip uses the combined colour, so it is rebuilt on every
            // slider change.
            if (m_bitmap_sat != null)
            {
                m_bitmap_sat.Dispose();
                m_bitmap_sat = null;
            }
            // The strip is one pixel high and as wide as the slider, which is 119 with the
            // designer size.
            m_bitmap_sat = new System.Drawing.Bitmap(trackBarSat.Width, 1);

            Color srcColor = this.DefaultColor;
            // The saturation strip's end colour is DefaultColor rotated by the current hue slider
            // value.
            Color hueColor = GetHueColor(srcColor, trackBarHue.Value);
            CreateSatImage(hueColor, ref m_bitmap_sat);
            trackBarSat.TrackLineImage = m_bitmap_sat;

            if (m_bitmap_trans != null)
            {
                m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            // The transparency strip is a fixed 107x6 image rather than matching the slider width.
            m_bitmap_trans = new System.Drawing.Bitmap(107, 6);
            // The transparency strip's opaque end uses all three sliders, so it matches the colour
            // that will be reported.
            hueColor = GetColor(this.DefaultColor);
            CreateTransImage(hueColor, ref m_bitmap_trans);
            trackBarTrans.TrackLineImage = m_bitmap_trans;
            // This runs last, after both strips exist. A notification under the lock only leaves
            // the strips redrawn.
            ChangeColor();
        }

        /// <summary>
        /// 饱和度
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">拉条值</param>
        private void trackBarSat_ValueChanged(object sender, decimal e)
        {
            // Only the transparency strip is redrawn here. The hue strip depends only on
            // DefaultColor, the saturation strip only on hue, and the brightness strip on nothing.
            if (m_bitmap_trans != null)
            {
                m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            m_bitmap_trans = new System.Drawing.Bitmap(107, 6);
            Color hueColor = GetColor(this.DefaultColor);
            CreateTransImage(hueColor, ref m_bitmap_trans);
            trackBarTrans.TrackLineImage = m_bitmap_trans;
            ChangeColor();
        }

        /// <summary>
        /// 亮度
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">拉条值</param>
        private void trackBarLam_ValueChanged(object sender, decimal e)
        {
            // Same redraw as for saturation, because brightness also only affects the combined
            // colour.
            if (m_bitmap_trans != null)
            {
                m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            m_bitmap_trans = new System.Drawing.Bitmap(107, 6);
            Color hueColor = GetColor(this.DefaultColor);
            CreateTransImage(hueColor, ref m_bitmap_trans);
            trackBarTrans.TrackLineImage = m_bitmap_trans;
            ChangeColor();
        }

        private void trackBarTrans_Scroll(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// 透明度
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="value">透明度</param>
        private void trackBarTrans_ValueChanged(System.Object sender, decimal value)
        {
            // Maps the slider onto window opacity. A value of 0 is fully opaque (255/255 = 1.0).
            // The slider maximum of 180 gives 75/255, about 0.29, so windows can never fade out
            // completely.
            double newOpacity = (255 - trackBarTrans.Value) / 255.0;

            //首次，开定时器计数
            bool mode_ch_f = (fOpacity >= 1.0) ? true : false;
            // mode_ch_f was taken from the previous opacity. The delay therefore starts only when
            // a change begins from fully opaque, for example the first drag away from slider value
            // 0. Once the opacity is below 1.0, later changes are applied at once without delay.
            fOpacity = newOpacity;
            //触发事件
            if (bChangeModeing)
            {
                //正在调整不触发事件
                notUsedTransPos = trackBarTrans.Value;
                // fOpacity already holds the new value, but no window is faded. Only the latest
                // position survives, because each call overwrites notUsedTransPos.
                return;
            }
            else
            {
                if (mode_ch_f)
                {
                    // Set before the timer starts, so every change that arrives during the delay
                    // takes the early-return path above.
                    bChangeModeing = true;
                    // The delay grows with the number of open windows, because each window is
                    // re-faded. For example, 3 open forms give 200 + 300 = 500 ms.
                    transmode_timer.Interval = 200 + System.Windows.Forms.Application.OpenForms.Count * 100;
                    // The first change of a drag is still applied below. Only the changes that
                    // follow it wait for the timer.
                    transmode_timer.Start();
                }
            }
            // Subscribers are told the new opacity before any window is changed.
            if (OnTrackbarOpacityChanged != null)
            {
                OnTrackbarOpacityChanged(this, new OpacityChangeEventArgs(fOpacity));
            }

            // The main window is faded directly. The loop then fades every other open form except
            // those tagged "TAG_UNOPACITY". This popup carries that tag, so it stays opaque while
            // the user drags.
            FrameWork.MainWindow.Opacity = newOpacity;
            foreach (System.Windows.Forms.Form child in Application.OpenForms)
            {
                try
                {
                    // A failing form is skipped so that one window cannot stop the rest from
                    // fading.
                    if ((string)child.Tag != "TAG_UNOPACITY")
                    {
                        // For example, slider value 51 gives 204 / 255 = 0.8 on each form.
                        child.Opacity = newOpacity;
                    }
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// 判正在进行调整状态的计算器
        /// </summary>
        private bool bChangeModeing = false;

        //解决调整界面时闪烁的定时器
        private void transmode_timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each start of the timer produce a single tick.
            transmode_timer.Stop();
            // This is cleared before Value is set below, so the re-raised handler is not swallowed
            // into notUsedTransPos again.
            bChangeModeing = false;
            // When no change arrived during the delay, the first change has already been applied
            // and nothing remains to do.
            if (notUsedTransPos != -999)
            {
                // Setting Value here raises trackBarTrans_ValueChanged again. bChangeModeing is
                // already false at this point, so that call applies the opacity as well.
                trackBarTrans.Value = notUsedTransPos;
                // The sentinel is restored so that a later tick does not apply this position a
                // second time.
                notUsedTransPos = -999;

                // The opacity is recomputed from the slider rather than from fOpacity. For
                // example, a pending value of 90 gives 165 / 255, about 0.65.
                double newOpacity = (255 - trackBarTrans.Value) / 255.0;
                if (OnTrackbarOpacityChanged != null)
                {
                    OnTrackbarOpacityChanged(this, new OpacityChangeEventArgs(newOpacity));
                }
                fOpacity = newOpacity;
                
                FrameWork.MainWindow.Opacity = newOpacity;
                foreach (System.Windows.Forms.Form child in Application.OpenForms)
                {
                    try
                    {
                        if ((string)child.Tag != "TAG_UNOPACITY")
                        {
                            child.Opacity = newOpacity;
                        }
                    }
                    catch
                    {
                    }
                }
            }
        }
        #endregion 拉条事件响应

        #region 改变参数及事件响应

        /// <summary>
        /// 改变界面的色彩
        /// </summary>
        /// <param name="srcColor">界面底色</param>
        /// <param name="tagColor">目标色</param>
        /// <param name="satDefault">饱和度默认值</param>
        /// <param name="lumDefault">亮度默认值</param>
        private void ChangeColor(System.Drawing.Color srcColor,
                        System.Drawing.Color tagColor,
                        int satDefault,
                        int lumDefault)
        {
            // GetChangeColorHSL assigns all three values on every path, so these starting values
            // are never used as slider positions.
            float fHue = -9999;
            float fSat = -9999;
            float fLum = -9999;
            // The lock keeps the three slider assignments silent. The final ChangeColor() call
            // then sends a single notification carrying all three values.
            m_bIsLockedEvent = true;
            // 计算拉条位置
            GetChangeColorHSL(srcColor, tagColor, ref fHue, ref fSat, ref fLum);
            // GetChangeColorHSL returns a hue already wrapped into -180..180, the hue slider's
            // range.
            trackBarHue.Value = (int)fHue;
            // A preset value inside the slider range overrides the computed one. -999 is outside
            // every range, so it means "use the value computed from the colour".
            if (satDefault >= 0 && satDefault <= 200)
            {
                trackBarSat.Value = satDefault;
            }
            else
            {
                trackBarSat.Value = (int)fSat;
            }
            // Likewise, -15..15 is exactly the brightness slider range.
            if (lumDefault >= -15 && lumDefault <= 15)
            {
                trackBarLam.Value = lumDefault;
            }
            else
            {
                trackBarLam.Value = (int)fLum;
            }
            // Unlocked before ChangeColor() is called; otherwise that call would return without
            // notifying.
            m_bIsLockedEvent = false;

            ChangeColor();
        }

        /// <summary>
        /// 改变界面色彩
        /// <remarks>改变界面的色调、饱和度和亮度</remarks>
        /// </summary>
        private void ChangeColor()
        {
            // 如果锁住了直接返回
            if (m_bIsLockedEvent)
            {
                // The locked path also restores the default cursor and enables the form, even
                // though no notification is sent.
                this.Cursor = System.Windows.Forms.Cursors.Default;
                this.Enabled = true;
                return;
            }

            // 取拉条参数
            float hue = trackBarHue.Value;
            // 注意饱和度和亮度的计算
            float sat = trackBarSat.Value / 100f;
            float lum = trackBarLam.Value / 100f;

            // 通知
            if (OnTrackbarColorChange != null)
            {
                OnTrackbarColorChange(this, new ColorChangeEventArgs(hue, sat, lum));
            }
        }

        /// <summary>
        /// 透明度改写
        /// </summary>
        private void ChangeTrans()
        {
        }

        /// <summary>
        /// 取换算参数
        /// </summary>
        /// <param name="srcColor">换色区的底色</param>
        /// <param name="tagColor">换色按钮的颜色</param>
        /// <param name="hue">色调拉条</param>
        /// <param name="sat">饱和度拉条</param>
        /// <param name="lum">亮度值拉条</param>
        private  void GetChangeColorHSL(Color srcColor,
                                       Color tagColor,
                                       ref float hue,
                                       ref float sat,
                                       ref float lum)
        {
            // 原始换算
            HsvColor tagHSL = HsvColor.FromColor(srcColor);

            // Note the naming: tagHSL holds srcColor, the base colour, and destHSL holds tagColor,
            // the preset colour.
            HsvColor destHSL = HsvColor.FromColor(tagColor);

            // Saturation is taken from an HSL conversion of the preset colour, not from the HSV
            // values used for hue and brightness.
            Zenmevio.Client.Utils.RGB rgb0 = new Zenmevio.Client.Utils.RGB(tagColor);
            Zenmevio.Client.Utils.HSL hsl0 = new Zenmevio.Client.Utils.HSL();
            Zenmevio.Client.Utils.ColorConverter.RGB2HSL(rgb0, hsl0);

            // 色调参数
            hue = destHSL.Hue - 180 - (tagHSL.Hue - 180);
            // The two -180 terms cancel, so hue is simply the preset hue minus the base hue.
            // Results below -180 become 360 + hue; for example -200 becomes 180 - 20 = 160.
            if (hue < -180)
            {
                //再往前一点
                hue = Math.Abs(hue);
                hue = 180 - (hue - 180);
                if (hue < 0)
                {
                    hue = hue * (-1);
                }
            }
            // Results above 180 become hue - 360. For example, 200 is negated to -200, then 180 +
            // (-20) = 160, and the last step makes it -160.
            if (hue > 180)
            {
                //再往后一点
                hue = hue * (-1);
                hue = 180 + (hue + 180);
                if (hue > 0)
                {
                    hue = hue * (-1);
                }
            }

            // 饱和约度参数
            sat = (float)(hsl0.Saturation*100);
            if (sat < 0)
            {
                sat = 0;
            }

            if (sat > 200)
            {
                sat = 200;
            }

            // 亮度参数
            lum = (destHSL.Value - tagHSL.Value) / 100.0f * 15.0f;
            if (lum < -15)
            {
                lum = -15;
            }

            if (lum > 15)
            {
                lum = 15;
            }
        }
        #endregion


        /// <summary>
        /// 在指定位置显示并激活
        /// </summary>
        /// <param name="x">X轴绝对值</param>
        /// <param name="y">Y轴绝对值</param>
        public void DisplayWithActive(int x, int y)
        {
            // Keeps the popup fully on the primary screen by clamping the requested corner.
            System.Drawing.Rectangle mainScreen = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            // Only the primary screen is used, and the popup's top-left corner is moved so that
            // the whole popup fits. For example, with a 124-pixel-wide popup, a right edge of 1920
            // and x = 1850, x becomes 1796.
            if (x < mainScreen.Left)
            {
                x = mainScreen.Left;
            }
            else if (x + this.Width > mainScreen.Right)
            {
                x = mainScreen.Right - this.Width;
            }
            // The vertical clamp works the same way, using the popup's height against the screen's
            // top and bottom.
            if (y < mainScreen.Top)
            {
                y = mainScreen.Top;
            }
            else if (y + this.Height > mainScreen.Bottom)
            {
                y = mainScreen.Bottom - this.Height;
            }




            // The strips are rebuilt after showing because DefaultColor may have changed since the
            // last display.
            base.DisplayWithActive(x, y);
            if (m_bitmap_hue != null)
            {
                m_bitmap_hue.Dispose();
                m_bitmap_hue = null;
            }
            // The hue strip is rebuilt first, because the saturation strip below reads the hue
            // slider and DefaultColor.
            m_bitmap_hue = new System.Drawing.Bitmap(trackBarHue.Width, 1);
            CreateHueImage(DefaultColor, ref m_bitmap_hue);
            trackBarHue.TrackLineImage = m_bitmap_hue;

            if (m_bitmap_sat != null)
            {
                m_bitmap_sat.Dispose();
                m_bitmap_sat = null;
            }
            m_bitmap_sat = new System.Drawing.Bitmap(trackBarSat.Width, 1);
            Color srcColor = this.DefaultColor;
            // The saturation strip reflects the current hue slider, so a restored SavedHSL shows
            // up in the strip.
            Color hueColor = GetHueColor(srcColor, trackBarHue.Value);
            CreateSatImage(hueColor, ref m_bitmap_sat);
            trackBarSat.TrackLineImage = m_bitmap_sat;

            if (m_bitmap_trans != null)
            {
                m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            // The transparency strip combines DefaultColor with all three current slider values.
            m_bitmap_trans = new System.Drawing.Bitmap(107, 6);
            hueColor = GetColor(srcColor);
            CreateTransImage(hueColor, ref m_bitmap_trans);
            trackBarTrans.TrackLineImage = m_bitmap_trans;

            // The popup itself is forced opaque even if windows were faded before.
            this.Opacity = 1;
        }

        /// <summary>
        /// 在指定位置显示，不激活（适用于嵌入）
        /// </summary>
        /// <param name="x">X轴绝对值</param>
        /// <param name="y">Y轴绝对值</param>
        public void DisplayWithoutActive(int x, int y)
        {
            // Unlike DisplayWithActive, this does not clamp the position and does not reset this
            // form's Opacity; it only shows the form and redraws the strips.
            base.DisplayWithoutActive(x, y);
            if (m_bitmap_hue != null)
            {
                m_bitmap_hue.Dispose();
                m_bitmap_hue = null;
            }
            m_bitmap_hue = new System.Drawing.Bitmap(trackBarHue.Width, 1);
            CreateHueImage(DefaultColor, ref m_bitmap_hue);
            trackBarHue.TrackLineImage = m_bitmap_hue;

            if (m_bitmap_sat != null)
            {
                m_bitmap_sat.Dispose();
                m_bitmap_sat = null;
            }
            m_bitmap_sat = new System.Drawing.Bitmap(trackBarSat.Width, 1);
            Color srcColor = this.DefaultColor;
            Color hueColor = GetHueColor(srcColor, trackBarHue.Value);
            CreateSatImage(hueColor, ref m_bitmap_sat);
            trackBarSat.TrackLineImage = m_bitmap_sat;

            if (m_bitmap_trans != null)
            {
                m_bitmap_trans.Dispose();
                m_bitmap_trans = null;
            }
            m_bitmap_trans = new System.Drawing.Bitmap(107, 6);
            hueColor = GetColor(srcColor);
            CreateTransImage(hueColor, ref m_bitmap_trans);
            trackBarTrans.TrackLineImage = m_bitmap_trans;
        }


        #region 换色计算

        /// <summary>
        /// 取色调程序
        /// </summary>
        /// <param name="defaultColor">检查颜色</param>
        /// <param name="hue">偏移色</param>
        /// <returns>换色值</returns>
        public System.Drawing.Color GetHueColor(System.Drawing.Color defaultColor, int hue)
        {
            //初次换色采用
            System.Drawing.Color newColor = System.Drawing.Color.Empty;
            // Measures the effect of the colour matrix by drawing a single pixel of the input
            // colour through it and reading that pixel back.
            using (Bitmap bmHue = new Bitmap(1, 1))
            {
                // The input colour is painted into a single-pixel source bitmap.
                using (Graphics grpHue = System.Drawing.Graphics.FromImage(bmHue))
                {
                    using (Brush brHue = new SolidBrush(defaultColor))
                    {
                        grpHue.FillRectangle(brHue, 0, 0, 1, 1);
                    }
                }

                // A second single-pixel bitmap receives the transformed pixel.
                using (Bitmap bmTmp = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(bmTmp))
                    {
                        QColorMatrix csm = new QColorMatrix();
                        // Saturation is doubled before the hue rotation, so the colour used for
                        // the saturation strip is more vivid than the base colour.
                        csm.SetSaturation(2, MatrixOrder.Append);
                        // The rotation uses the hue slider value, from -180 to 180, passed in as
                        // hue.
                        csm.RotateHue(hue);
                        using (ImageAttributes iia = new ImageAttributes())
                        {
                            // 设置颜色变换
                            iia.SetColorMatrix(csm.m);

                            g.DrawImage(bmHue,
                                            new System.Drawing.Rectangle(0, 0, 1, 1),
                                            0,
                                            0,
                                            1,
                                            1,
                                            System.Drawing.GraphicsUnit.Pixel,
                                            iia);
                            // Reading the drawn pixel back gives the exact transformed colour,
                            // with no matrix arithmetic repeated in this class.
                            newColor = bmTmp.GetPixel(0, 0);
                        }
                        // Returning inside the using blocks still disposes of both bitmaps and the
                        // graphics object.
                        return newColor;
                    }
                }
            }
        }

        /// <summary>
        /// 取综合换色程序
        /// </summary>
        /// <param name="defaultColor">检查颜色</param>
        /// <returns>换色值</returns>
        public System.Drawing.Color GetColor(System.Drawing.Color defaultColor)
        {
            // The sliders are read with the same scaling as ChangeColor(), so this colour matches
            // the reported triple.
            float hue = (float)trackBarHue.Value;
            float sat = trackBarSat.Value / 100f;
            float lum = trackBarLam.Value / 100f;
            System.Drawing.Color newColor = System.Drawing.Color.Empty;
            //初次换色采用
            using (Bitmap bmHue = new Bitmap(1, 1))
            {
                using (Graphics grpHue = System.Drawing.Graphics.FromImage(bmHue))
                {
                    using (Brush brHue = new SolidBrush(defaultColor))
                    {
                        grpHue.FillRectangle(brHue, 0, 0, 1, 1);
                    }
                }
                using (Bitmap bmTmp = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(bmTmp))
                    {
                        // The order matters: brightness shift, then saturation, then hue rotation.
                        // This result is the colour at the opaque end of the transparency strip.
                        QColorMatrix csm = new QColorMatrix();
                        // The brightness slider is passed as a fraction, so a slider value of 5
                        // translates by 0.05.
                        csm.TranslateColors(lum, MatrixOrder.Append);
                        csm.SetSaturation(sat, MatrixOrder.Append);
                        csm.RotateHue(hue);
                        using (ImageAttributes iia = new ImageAttributes())
                        {
                            // 设置颜色变换
                            iia.SetColorMatrix(csm.m);
                            // 取渐变色

                            g.DrawImage(bmHue,
                                            new System.Drawing.Rectangle(0, 0, 1, 1),
                                            0,
                                            0,
                                            1,
                                            1,
                                            System.Drawing.GraphicsUnit.Pixel,
                                            iia);
                            // As in GetHueColor, the result is read from the single drawn pixel.
                            newColor = bmTmp.GetPixel(0, 0);
                        }
                        return newColor;
                    }
                }
            }
        }

        /// <summary>
        /// 生成饱和度图
        /// <remarks>生成饱和度图</remarks>
        /// </summary>
        /// <param name="color">色相颜色</param>
        /// <param name="satImg">饱和度渐变图</param>
        /// <returns>0:失败；其他：成功</returns>
        public bool CreateSatImage(System.Drawing.Color color, ref System.Drawing.Image satImg)
        {
            // 3. 取得饱和度颜色
            // 防止色彩过浅
            HsvColor attribs1 = HsvColor.FromColor(color);
            // Dark or greyish hues are lifted to value and saturation 60, so the gradient from
            // black still shows a visible colour at its end.
            if (attribs1.Value < 50)
            {
                // After this, the colour is rebuilt from the modified HSV values.
                attribs1.Value = 60;
                color = attribs1.ToColor();
            }

            // 防止颜色过暗
            if (attribs1.Saturation < 50)
            {
                // If both floors apply, this second ToColor includes both changes, because it uses
                // the same attribs1.
                attribs1.Saturation = 60;
                color = attribs1.ToColor();
            }
            using (System.Drawing.Graphics saturationGraphics = System.Drawing.Graphics.FromImage(satImg))
            {
                System.Drawing.Rectangle trackRectange = new System.Drawing.Rectangle(0, 0, satImg.Width, satImg.Height);
                // Angle 0 makes the gradient run horizontally, from black at the left to the
                // colour at the right.
                using (LinearGradientBrush saturationBrush = new LinearGradientBrush(trackRectange, Color.Black, color, 0.0f))
                {
                    saturationGraphics.FillRectangle(saturationBrush, trackRectange);
                }
            }
            // This method has no path that returns false.
            return true;
        }

        /// <summary>
        /// 生成透明度图
        /// <remarks>生成透明度图</remarks>
        /// </summary>
        /// <param name="color">色相颜色</param>
        /// <param name="transImage">透明度渐变图</param>
        /// <returns>0:失败；其他：成功</returns>
        public bool CreateTransImage(System.Drawing.Color color, ref System.Drawing.Image transImage)
        {
            // With the fixed 107x6 bitmap, the pattern and gradient cover all 107 by 6 pixels.
            System.Drawing.Rectangle trackRectange = new System.Drawing.Rectangle(0, 0, transImage.Width, transImage.Height);
            // 3. 取得饱和度颜色
            using (System.Drawing.Graphics transGraphics = System.Drawing.Graphics.FromImage(transImage))
            {
                using (SolidBrush SolidBrush = new SolidBrush(Color.White))

                {
                    // White forms the light squares of the checkerboard.
                    transGraphics.FillRectangle(SolidBrush, trackRectange);
                }
                Color maskColor = Color.FromArgb(192, 192, 192);
                int imageWidth = transImage.Width;
                int imageHeight = transImage.Height;
                // Paints grey 2x2 blocks every 4 pixels on white, shifting by 2 on alternating
                // block rows. This forms a checkerboard that shows through the transparent end of
                // the gradient. The image must be a Bitmap because SetPixel is used.
                for (int i = 0; i < imageHeight; i += 2)
                {
                    int j = 0;
                    // For the 6-pixel height, rows 0 and 4 start at x = 2 and row 2 starts at x =
                    // 0, so neighbouring block rows are offset.
                    if (i % 4 == 0)
                    {
                        j = 2;
                    }
                    // The limit of imageWidth + 3 lets a final partial block start near the edge.
                    // The bounds checks below keep each SetPixel inside the image.
                    while (j < imageWidth + 3)
                    {
                        if (j < imageWidth && i < imageHeight)
                        {
                            (transImage as Bitmap).SetPixel(j, i, maskColor);
                        }
                        if (j + 1 < imageWidth && i < imageHeight)
                        {
                            (transImage as Bitmap).SetPixel(j + 1, i, maskColor);
                        }
                        if (j < imageWidth && i + 1 < imageHeight)
                        {
                            (transImage as Bitmap).SetPixel(j, i + 1, maskColor);
                        }
                        if (j + 1 < imageWidth && i + 1 < imageHeight)
                        {
                            (transImage as Bitmap).SetPixel(j + 1, i + 1, maskColor);
                        }
                        // A step of 4 leaves a 2-pixel white gap after each 2-pixel grey block.
                        j += 4;
                    }
                }

                // The gradient runs from the full colour at the left to fully transparent at the
                // right, over the checkerboard.
                using (LinearGradientBrush transBrush = new LinearGradientBrush(trackRectange, color, Color.FromArgb(0, 255, 255, 255), 0.0f))
                {
                    transGraphics.FillRectangle(transBrush, trackRectange);

                }
            }
            // Always returns true; a failure surfaces as an exception instead.
            return true;
        }


        /// <summary>
        /// 生成亮度图
        /// <remarks>生成亮度图</remarks>
        /// </summary>
        /// <param name="lumImg">亮度渐变图</param>
        /// <returns>0:失败；其他：成功</returns>
        public bool CreateLumImage(ref System.Drawing.Image lumImg)
        {
            // 3. 取得饱和度颜色
            using (System.Drawing.Graphics lumGraphics = System.Drawing.Graphics.FromImage(lumImg))
            {
                System.Drawing.Rectangle trackRectange = new System.Drawing.Rectangle(0, 0, lumImg.Width, lumImg.Height);
                // A fixed gradient from grey at the left to white at the right; no slider value is
                // used.
                using (LinearGradientBrush lumBrush = new LinearGradientBrush(trackRectange, Color.Gray, Color.White, 0.0f))
                {
                    lumGraphics.FillRectangle(lumBrush, trackRectange);
                }
            }
            // Always returns true.
            return true;
        }

        /// <summary>
        /// 生成色相图
        /// <remarks>生成色相图</remarks>
        /// </summary>
        /// <param name="hueImg">色相渐变图</param>
        /// <returns>0:失败；其他：成功</returns>
        public bool CreateHueImage(System.Drawing.Color color, ref System.Drawing.Image hueImg)
        {
            // 防止创建色相图错误
            if (hueImg == null || hueImg.Width <= 0)
            {
                // This is the only strip builder with a false return, for a null or zero-width
                // image, and no bitmap is drawn in that case.
                return false;
            }

            // 2. 取得颜色色相                         
            HsvColor attribs = HsvColor.FromColor(color);
            // 防止色彩过浅
            if (attribs.Value < 70)
            {
                // The value and saturation floors keep every column visibly coloured even for a
                // grey or dark DefaultColor.
                attribs.Value = 70;
            }

            // 饱和度
            if (attribs.Saturation < 50)
            {
                attribs.Saturation = 50;
            }
            // The strip covers 360 degrees across its width and starts 180 degrees before the base
            // hue, so the base hue sits in the middle, matching slider value 0. For example, a
            // width of 119 gives about 3.03 degrees per column.
            int nBaseHue = attribs.Hue - 180;
            double nHueEach = 360.0 / (double)(hueImg.Width);

            // 画色相
            using (Graphics grp_new = Graphics.FromImage(hueImg))
            {
                for (int nHueImg = 0; nHueImg < hueImg.Width; nHueImg++)
                {
                    // For example, a base hue of 200 gives nBaseHue 20. With 119 columns, column 0
                    // is hue 20, and column 59 is (int)(3.025 * 59) + 20 = 198, close to the base
                    // hue.
                    int nHue = (int)(nHueEach * nHueImg) + nBaseHue;
                    // Wraps the hue back into 0..360 before it is applied.
                    while (nHue < 0)
                    {
                        nHue += 360;
                    }
                    while (nHue > 360)
                    {
                        nHue -= 360;
                    }
                    attribs.Hue = nHue;
                    using (Pen pen_hue = new Pen(attribs.ToColor()))
                    {
                        // Each column gets one vertical line spanning the full strip height.
                        grp_new.DrawLine(pen_hue, nHueImg, 0, nHueImg, hueImg.Height);
                    }
                }
            }
            return true;
        }

        #endregion
        #region 外链
        private void linkLabelChangeSkin_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            // The host decides how the skin is switched. This popup only raises the request.
            if (OnChangeSkin != null)
            {
                // The popup stays open; whether it hides when focus moves is left to the
                // Deactivate handler.
                OnChangeSkin(this, new EventArgs());
            }
        }
        #endregion

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The bitmaps are released only on an explicit dispose with a designer container
            // present.
            if (disposing)
            {
                // InitializeComponent always creates components, so after construction this branch
                // runs on every explicit dispose.
                if (components != null)
                {
                    // 取消事件
                    Deactivate -= new EventHandler(ChangeColorForm_LostFocus);

                    if (m_bitmap_hue != null)
                    {
                        m_bitmap_hue.Dispose();
                        m_bitmap_hue = null;
                    }
                    if (m_bitmap_sat != null)
                    {
                        m_bitmap_sat.Dispose();
                        m_bitmap_sat = null;
                    }
                    if (m_bitmap_lum != null)
                    {
                        m_bitmap_lum.Dispose();
                        m_bitmap_lum = null;
                    }
                    if (m_bitmap_trans != null)
                    {
                        m_bitmap_trans.Dispose();
                        m_bitmap_trans = null;
                    }
                    // Disposing of the container also disposes of transmode_timer, which was
                    // created with it.
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChangeColorForm));
            this.Label_ChangeColor = new System.Windows.Forms.Label();
            this.linkLabelChangeSkin = new System.Windows.Forms.LinkLabel();
            this.label1 = new System.Windows.Forms.Label();
            this.transmode_timer = new System.Windows.Forms.Timer(this.components);
            this.trackBarTrans = new ChangeColorTrackBar();
            this.trackBarLam = new ChangeColorTrackBar();
            this.trackBarSat = new ChangeColorTrackBar();
            this.trackBarHue = new ChangeColorTrackBar();
            this.btnBladeColor = new ChangeColorButton();
            this.btnBlackColor = new ChangeColorButton();
            this.btnVioletColor = new ChangeColorButton();
            this.btnGreenColor = new ChangeColorButton();
            this.btnOrangeColor = new ChangeColorButton();
            this.btnPinkColor = new ChangeColorButton();
            this.btnRedColor = new ChangeColorButton();
            this.btnBlueColor = new ChangeColorButton();
            this.btnDefaultColor = new ChangeColorButton();
            this.SuspendLayout();
            // 
            // Label_ChangeColor
            // 
            this.Label_ChangeColor.AutoSize = true;
            this.Label_ChangeColor.BackColor = System.Drawing.Color.Transparent;
            this.Label_ChangeColor.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Label_ChangeColor.ForeColor = System.Drawing.Color.Gray;
            this.Label_ChangeColor.Location = new System.Drawing.Point(12, 7);
            this.Label_ChangeColor.Name = "Label_ChangeColor";
            this.Label_ChangeColor.Size = new System.Drawing.Size(29, 12);
            this.Label_ChangeColor.TabIndex = 0;
            this.Label_ChangeColor.Text = "换色";
            // 
            // linkLabelChangeSkin
            // 
            this.linkLabelChangeSkin.AutoSize = true;
            this.linkLabelChangeSkin.BackColor = System.Drawing.Color.Transparent;
            this.linkLabelChangeSkin.Location = new System.Drawing.Point(12, 195);
            this.linkLabelChangeSkin.Name = "linkLabelChangeSkin";
            this.linkLabelChangeSkin.Size = new System.Drawing.Size(95, 12);
            this.linkLabelChangeSkin.TabIndex = 15;
            this.linkLabelChangeSkin.TabStop = true;
            this.linkLabelChangeSkin.Text = "更换界面风格...";
            this.linkLabelChangeSkin.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelChangeSkin_LinkClicked);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.label1.ForeColor = System.Drawing.Color.Gray;
            this.label1.Location = new System.Drawing.Point(12, 156);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(41, 12);
            this.label1.TabIndex = 13;
            this.label1.Text = "透明度";
            // 
            // transmode_timer
            // 
            this.transmode_timer.Interval = 300;
            this.transmode_timer.Tick += new System.EventHandler(this.transmode_timer_Tick);
            // 
            // trackBarTrans
            // 
            this.trackBarTrans.BackColor = System.Drawing.Color.Transparent;
            this.trackBarTrans.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarTrans.BorderStyle = Theme.XTrackbarBorderStyle.None;
            this.trackBarTrans.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarTrans.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(125)))), ((int)(((byte)(123)))));
            this.trackBarTrans.IndentHeight = 6;
            this.trackBarTrans.IndentWidth = 6;
            this.trackBarTrans.LargeChange = 20;
            this.trackBarTrans.Location = new System.Drawing.Point(3, 167);
            this.trackBarTrans.Maximum = 180;
            this.trackBarTrans.Minimum = 0;
            this.trackBarTrans.Name = "trackBarTrans";
            this.trackBarTrans.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarTrans.Size = new System.Drawing.Size(119, 24);
            this.trackBarTrans.SmallChange = 10;
            this.trackBarTrans.TabIndex = 14;
            this.trackBarTrans.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarTrans.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarTrans.TickFrequency = 5;
            this.trackBarTrans.TickHeight = 1;
            this.trackBarTrans.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarTrans.TipText = "透明度";
            this.trackBarTrans.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarTrans.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarTrans.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarTrans.TrackLineHeight = 6;
            this.trackBarTrans.TrackLineImage = null;
            this.trackBarTrans.Value = 0;
            this.trackBarTrans.ValueChanged += new Theme.ValueChangedHandler(this.trackBarTrans_ValueChanged);
            this.trackBarTrans.Scroll += new System.EventHandler(this.trackBarTrans_Scroll);
            // 
            // trackBarLam
            // 
            this.trackBarLam.BackColor = System.Drawing.Color.Transparent;
            this.trackBarLam.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarLam.BorderStyle = Theme.XTrackbarBorderStyle.None;
            this.trackBarLam.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarLam.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(125)))), ((int)(((byte)(123)))));
            this.trackBarLam.IndentHeight = 6;
            this.trackBarLam.IndentWidth = 6;
            this.trackBarLam.LargeChange = 1;
            this.trackBarLam.Location = new System.Drawing.Point(3, 129);
            this.trackBarLam.Maximum = 15;
            this.trackBarLam.Minimum = -15;
            this.trackBarLam.Name = "trackBarLam";
            this.trackBarLam.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarLam.Size = new System.Drawing.Size(119, 24);
            this.trackBarLam.SmallChange = 2;
            this.trackBarLam.TabIndex = 12;
            this.trackBarLam.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarLam.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarLam.TickFrequency = 100;
            this.trackBarLam.TickHeight = 1;
            this.trackBarLam.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarLam.TipText = "亮度";
            this.trackBarLam.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarLam.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarLam.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarLam.TrackLineHeight = 6;
            this.trackBarLam.TrackLineImage = null;
            this.trackBarLam.Value = 15;
            this.trackBarLam.ValueChanged += new Theme.ValueChangedHandler(this.trackBarLam_ValueChanged);
            // 
            // trackBarSat
            // 
            this.trackBarSat.BackColor = System.Drawing.Color.Transparent;
            this.trackBarSat.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarSat.BorderStyle = Theme.XTrackbarBorderStyle.None;
            this.trackBarSat.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarSat.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(123)))), ((int)(((byte)(125)))), ((int)(((byte)(123)))));
            this.trackBarSat.IndentHeight = 6;
            this.trackBarSat.IndentWidth = 6;
            this.trackBarSat.LargeChange = 1;
            this.trackBarSat.Location = new System.Drawing.Point(3, 109);
            this.trackBarSat.Maximum = 200;
            this.trackBarSat.Minimum = 0;
            this.trackBarSat.Name = "trackBarSat";
            this.trackBarSat.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarSat.Size = new System.Drawing.Size(119, 24);
            this.trackBarSat.SmallChange = 2;
            this.trackBarSat.TabIndex = 11;
            this.trackBarSat.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarSat.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarSat.TickFrequency = 100;
            this.trackBarSat.TickHeight = 1;
            this.trackBarSat.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarSat.TipText = "饱和度";
            this.trackBarSat.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarSat.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarSat.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarSat.TrackLineHeight = 6;
            this.trackBarSat.TrackLineImage = null;
            this.trackBarSat.Value = 100;
            this.trackBarSat.ValueChanged += new Theme.ValueChangedHandler(this.trackBarSat_ValueChanged);
            // 
            // trackBarHue
            // 
            this.trackBarHue.BackColor = System.Drawing.Color.Transparent;
            this.trackBarHue.BorderColor = System.Drawing.SystemColors.ActiveBorder;
            this.trackBarHue.BorderStyle = Theme.XTrackbarBorderStyle.None;
            this.trackBarHue.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.trackBarHue.ForeColor = System.Drawing.Color.LightGray;
            this.trackBarHue.IndentHeight = 6;
            this.trackBarHue.IndentWidth = 6;
            this.trackBarHue.LargeChange = 5;
            this.trackBarHue.Location = new System.Drawing.Point(3, 89);
            this.trackBarHue.Maximum = 180;
            this.trackBarHue.Minimum = -180;
            this.trackBarHue.Name = "trackBarHue";
            this.trackBarHue.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.trackBarHue.Size = new System.Drawing.Size(119, 24);
            this.trackBarHue.SmallChange = 1;
            this.trackBarHue.TabIndex = 10;
            this.trackBarHue.TextTickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarHue.TickColor = System.Drawing.Color.FromArgb(((int)(((byte)(148)))), ((int)(((byte)(146)))), ((int)(((byte)(148)))));
            this.trackBarHue.TickFrequency = 100;
            this.trackBarHue.TickHeight = 1;
            this.trackBarHue.TickStyle = System.Windows.Forms.TickStyle.None;
            this.trackBarHue.TipText = "色调";
            this.trackBarHue.TrackerColor = System.Drawing.Color.Silver;
            this.trackBarHue.TrackerSize = new System.Drawing.Size(6, 12);
            this.trackBarHue.TrackLineColor = System.Drawing.Color.Silver;
            this.trackBarHue.TrackLineHeight = 6;
            this.trackBarHue.TrackLineImage = null;
            this.trackBarHue.Value = 0;
            this.trackBarHue.ValueChanged += new Theme.ValueChangedHandler(this.trackBarHue_ValueChanged);
            // 
            // btnBladeColor
            // 
            this.btnBladeColor.BackColor = System.Drawing.Color.Transparent;
            this.btnBladeColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnBladeColor.ButtonImage")));
            this.btnBladeColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBladeColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnBladeColor.Location = new System.Drawing.Point(64, 57);
            this.btnBladeColor.Name = "btnBladeColor";
            this.btnBladeColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnBladeColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnBladeColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(29)))), ((int)(((byte)(185)))), ((int)(((byte)(172)))));
            this.btnBladeColor.Size = new System.Drawing.Size(26, 26);
            this.btnBladeColor.TabIndex = 8;
            this.btnBladeColor.TipText = "青涩年代";
            this.btnBladeColor.UseVisualStyleBackColor = false;
            this.btnBladeColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBladeColor_MouseDown);
            // 
            // btnBlackColor
            // 
            this.btnBlackColor.BackColor = System.Drawing.Color.Transparent;
            this.btnBlackColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnBlackColor.ButtonImage")));
            this.btnBlackColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBlackColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnBlackColor.Location = new System.Drawing.Point(93, 57);
            this.btnBlackColor.Name = "btnBlackColor";
            this.btnBlackColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnBlackColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnBlackColor.ShowColor = System.Drawing.Color.Gray;
            this.btnBlackColor.Size = new System.Drawing.Size(26, 26);
            this.btnBlackColor.TabIndex = 9;
            this.btnBlackColor.TipText = "纯黑本色";
            this.btnBlackColor.UseVisualStyleBackColor = false;
            this.btnBlackColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBlackColor_MouseDown);
            // 
            // btnVioletColor
            // 
            this.btnVioletColor.BackColor = System.Drawing.Color.Transparent;
            this.btnVioletColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnVioletColor.ButtonImage")));
            this.btnVioletColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnVioletColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnVioletColor.Location = new System.Drawing.Point(5, 57);
            this.btnVioletColor.Name = "btnVioletColor";
            this.btnVioletColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnVioletColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnVioletColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(114)))), ((int)(((byte)(53)))), ((int)(((byte)(201)))));
            this.btnVioletColor.Size = new System.Drawing.Size(26, 26);
            this.btnVioletColor.TabIndex = 6;
            this.btnVioletColor.TipText = "紫罗兰";
            this.btnVioletColor.UseVisualStyleBackColor = false;
            this.btnVioletColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnVioletColor_MouseDown);
            // 
            // btnGreenColor
            // 
            this.btnGreenColor.BackColor = System.Drawing.Color.Transparent;
            this.btnGreenColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnGreenColor.ButtonImage")));
            this.btnGreenColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnGreenColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnGreenColor.Location = new System.Drawing.Point(35, 57);
            this.btnGreenColor.Name = "btnGreenColor";
            this.btnGreenColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnGreenColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnGreenColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(153)))), ((int)(((byte)(51)))));
            this.btnGreenColor.Size = new System.Drawing.Size(26, 26);
            this.btnGreenColor.TabIndex = 7;
            this.btnGreenColor.TipText = "森林探险";
            this.btnGreenColor.UseVisualStyleBackColor = false;
            this.btnGreenColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnGreenColor_MouseDown);
            // 
            // btnOrangeColor
            // 
            this.btnOrangeColor.BackColor = System.Drawing.Color.Transparent;
            this.btnOrangeColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnOrangeColor.ButtonImage")));
            this.btnOrangeColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnOrangeColor.ForeColor = System.Drawing.Color.Gray;
            this.btnOrangeColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnOrangeColor.Location = new System.Drawing.Point(93, 31);
            this.btnOrangeColor.Name = "btnOrangeColor";
            this.btnOrangeColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnOrangeColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnOrangeColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(102)))), ((int)(((byte)(0)))));
            this.btnOrangeColor.Size = new System.Drawing.Size(26, 26);
            this.btnOrangeColor.TabIndex = 5;
            this.btnOrangeColor.TipText = "动感之橙";
            this.btnOrangeColor.UseVisualStyleBackColor = false;
            this.btnOrangeColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnOrangeColor_MouseDown);
            // 
            // btnPinkColor
            // 
            this.btnPinkColor.BackColor = System.Drawing.Color.Transparent;
            this.btnPinkColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnPinkColor.ButtonImage")));
            this.btnPinkColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPinkColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnPinkColor.Location = new System.Drawing.Point(64, 31);
            this.btnPinkColor.Name = "btnPinkColor";
            this.btnPinkColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnPinkColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnPinkColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(144)))), ((int)(((byte)(210)))));
            this.btnPinkColor.Size = new System.Drawing.Size(26, 26);
            this.btnPinkColor.TabIndex = 4;
            this.btnPinkColor.TipText = "粉可爱";
            this.btnPinkColor.UseVisualStyleBackColor = false;
            this.btnPinkColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnPinkColor_MouseDown);
            // 
            // btnRedColor
            // 
            this.btnRedColor.BackColor = System.Drawing.Color.Transparent;
            this.btnRedColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnRedColor.ButtonImage")));
            this.btnRedColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnRedColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnRedColor.Location = new System.Drawing.Point(35, 31);
            this.btnRedColor.Name = "btnRedColor";
            this.btnRedColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnRedColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnRedColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(170)))), ((int)(((byte)(34)))), ((int)(((byte)(43)))));
            this.btnRedColor.Size = new System.Drawing.Size(26, 26);
            this.btnRedColor.TabIndex = 3;
            this.btnRedColor.TipText = "玫瑰之吻";
            this.btnRedColor.UseVisualStyleBackColor = false;
            this.btnRedColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnRedColor_MouseDown);
            // 
            // btnBlueColor
            // 
            this.btnBlueColor.BackColor = System.Drawing.Color.Transparent;
            this.btnBlueColor.ButtonImage = ((System.Drawing.Image)(resources.GetObject("btnBlueColor.ButtonImage")));
            this.btnBlueColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnBlueColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnBlueColor.Location = new System.Drawing.Point(63, 2);
            this.btnBlueColor.Name = "btnBlueColor";
            this.btnBlueColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnBlueColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnBlueColor.ShowColor = System.Drawing.Color.FromArgb(((int)(((byte)(33)))), ((int)(((byte)(166)))), ((int)(((byte)(199)))));
            this.btnBlueColor.Size = new System.Drawing.Size(26, 26);
            this.btnBlueColor.TabIndex = 1;
            this.btnBlueColor.TipText = "海洋之心";
            this.btnBlueColor.UseVisualStyleBackColor = false;
            this.btnBlueColor.Visible = false;
            this.btnBlueColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnBlueColor_MouseDown);
            // 
            // btnDefaultColor
            // 
            this.btnDefaultColor.BackColor = System.Drawing.Color.Transparent;
            this.btnDefaultColor.ButtonImage = null;
            this.btnDefaultColor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnDefaultColor.HoverColor = System.Drawing.Color.SkyBlue;
            this.btnDefaultColor.Location = new System.Drawing.Point(5, 31);
            this.btnDefaultColor.Name = "btnDefaultColor";
            this.btnDefaultColor.NormalColor = System.Drawing.Color.LightGray;
            this.btnDefaultColor.PushedColor = System.Drawing.Color.LightSteelBlue;
            this.btnDefaultColor.ShowColor = System.Drawing.Color.Red;
            this.btnDefaultColor.Size = new System.Drawing.Size(26, 26);
            this.btnDefaultColor.TabIndex = 2;
            this.btnDefaultColor.TipText = "默认颜色";
            this.btnDefaultColor.UseVisualStyleBackColor = false;
            this.btnDefaultColor.MouseDown += new System.Windows.Forms.MouseEventHandler(this.btnDefaultColor_MouseDown);
            // 
            // ChangeColorForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.ClientSize = new System.Drawing.Size(124, 215);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.trackBarTrans);
            this.Controls.Add(this.linkLabelChangeSkin);
            this.Controls.Add(this.Label_ChangeColor);
            this.Controls.Add(this.trackBarLam);
            this.Controls.Add(this.trackBarSat);
            this.Controls.Add(this.trackBarHue);
            this.Controls.Add(this.btnBladeColor);
            this.Controls.Add(this.btnBlackColor);
            this.Controls.Add(this.btnVioletColor);
            this.Controls.Add(this.btnGreenColor);
            this.Controls.Add(this.btnOrangeColor);
            this.Controls.Add(this.btnPinkColor);
            this.Controls.Add(this.btnRedColor);
            this.Controls.Add(this.btnBlueColor);
            this.Controls.Add(this.btnDefaultColor);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "ChangeColorForm";
            this.ShowInTaskbar = false;
            this.Tag = "TAG_UNOPACITY";
            this.Text = "ChangeColorForm";
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.ChangeColorForm_Paint);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
