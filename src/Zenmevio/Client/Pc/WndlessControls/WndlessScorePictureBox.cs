/*
 * Windowless badge that shows a score level from -1 to 81 as icons: one cup per 27 points, one
 * gold per 9, one silver per 3, and one copper for each point left over. Levels 0 and -1 show one
 * of two fixed underlined captions instead, and levels outside the range draw nothing. Icons are
 * laid out in a single row or, in double-line mode, four on the first row and the rest below. The
 * icon images load lazily from resources. PaintDirectly lets the same drawing target any Graphics
 * by temporarily swapping Bounds.
 */
using System.Drawing;
using System.Windows.Forms;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.WndlessControls
{	
    /// <summary>
    /// 积分图标。
    /// </summary>
	public class WndlessScorePictureBox : WndlessControl
	{
		#region private

        /// <summary>
        /// ValidateScoreLevel accepts -1 to 81; -1 and 0 get captions instead of icons.
        /// </summary>
        private int _scoreLevel = 0;
        /// <summary>
        /// Fixed 134×16 preferred size, returned whatever the level or mode.
        /// </summary>
        private Size _size;
        private bool _doubleline = false;
        private Image _cup;
        private Image _gold;
        private Image _silver;
        private Image _copper;
        /// <summary>
        /// Caption colour for double-line mode; Color.Empty there falls back to blue.
        /// </summary>
        private Color _textcolor = Color.Empty;
        private bool _drawScoreLevel = true;
		#endregion private


        #region ctor

        public WndlessScorePictureBox()
        {
            _size = new Size(134, 16);
        }
        /// <summary>
        /// 能用来计算属性边界
        /// </summary>
        /// <param name="bDoubleLine">是否显示第二行</param>
        /// <param name="color">第二行文本的颜色</param>
        public WndlessScorePictureBox(bool bDoubleLine, Color color)
        {
            _size = new Size(134, 16);
            _doubleline = bDoubleLine;
            _textcolor = color;
        }
        #endregion ctor

        #region Public Properties

        /// <summary>
        /// 是否FullShow
        /// </summary>

        public bool DoubleLine
        {
            get 
            {
                return _doubleline; 
            }
        }

        public int ScoreLevel
        {
            get { return _scoreLevel; }
            set
            {
                // An out-of-range value is logged but still stored; OnPaint then draws nothing for
                // it.
                if (!ValidateScoreLevel(value))
                    ClientLogger.WriteGeneral("积分超过系统限制");

                if (_scoreLevel == value) return;

                _scoreLevel = value;

                // Resizing runs before the repaint rectangle is built from Bounds.
                DoAutoSize(true);

                //避免超出范围产生多余的重绘
                Rectangle rectangle = new Rectangle(this.Bounds.X, this.Bounds.Y, 80 + 55, 16);

                // Only a fixed 135×16 strip starting at the control's origin is invalidated, not
                // the full Bounds.
                Invalidate(rectangle);
            }
        }

        public Image CupImage
        {
            get 
            {
                // Each medal image is loaded once, on first access. A failed load leaves it null
                // and is retried on the next access, and while any of the four images is null,
                // both draw methods return without drawing.
                if (_cup == null)
                {
                    try
                    {
                        _cup = ZenmevioResources.GetImage("Images.GoldenCup.png");
                    }
                    catch
                    {
                        //如果没有该资源就是为空
                    }

                }
                return _cup;
            }
            set
            {
                _cup = value;
            }
        }

        public Image GoldenImage
        {
            get 
            {
                if (_gold == null)
                {
                    try
                    {
                        _gold = ZenmevioResources.GetImage("Images.GoldenMedal.png");
                    }
                    catch
                    {
                    }
                }
                return _gold;
            }
            set
            {
                _gold = value;
            }
        }

        public Image SilverImage
        {
            get 
            {
                if (_silver == null)
                {
                    try
                    {
                        _silver = ZenmevioResources.GetImage("Images.SilverMedal.png");
                    }
                    catch
                    {
                    }
                }
                return _silver;
            }
            set
            {
                _silver = value;
            }
        }

        public Image CopperImage
        {
            get 
            {
                if (_copper == null)
                {
                    try
                    {
                        _copper = ZenmevioResources.GetImage("Images.BronzeMedal.png");
                    }
                    catch
                    {
                    }
                }
                return _copper;
            }
            set
            {
                _copper = value;
            }
        }

        /// <summary>
        /// 是否显示分值下面的文本, 比如飞信新人等。
        /// </summary>
        public bool DrawScoreLevel
        {
            get
            {
                return _drawScoreLevel;
            }
            set
            {
                // Only single-line mode reads this flag; double-line mode always draws the
                // captions.
                _drawScoreLevel = value;
            }
        }
        #endregion

        #region Logic

        /// <summary>
        /// The four counts split the level into base-3 digits. For 50: 50/27 = 1 cup, (50%27)/9 =
        /// 23/9 = 2 gold, (50%9)/3 = 5/3 = 1 silver, 50%3 = 2 copper, and 27 + 18 + 3 + 2 = 50.
        /// </summary>
        private int getCupCount(int scoreLevel)
        {
            //其中杯子的分数为满分;
            return scoreLevel / 27;
        }

        private int getGoldCount(int scoreLevel)
        {
            return (scoreLevel % 27) / 9;
        }

        private int getSliverCount(int scoreLevel)
        {
            return (scoreLevel % 9) / 3;
        }

        private int getCopperCount(int scoreLevel)
        {
            return scoreLevel % 3;
        }

        /// <summary>
        /// 当scoreLevel为-1的时候,不存在.
        /// </summary>
        /// <param name="scoreLevel"></param>
        private bool ValidateScoreLevel(int scoreLevel)
        {
            // 81 yields three cups with nothing left over; -1 is the only accepted negative value.
            return ((scoreLevel >= -1) && (scoreLevel <= 81));
        }
        #endregion


        #region Render

        public override Size PreferredClientSize
        {
            get { return _size; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // This check means the draw methods only ever see levels from -1 to 81.
            if (!this.ValidateScoreLevel(this.ScoreLevel)) return;

            // The mode is fixed at construction; only the two-argument constructor can turn
            // double-line on.
            if (this.DoubleLine)
                DrawDoubleLine(e);
            else
                DrawSingleLine(e);
        }

        /// <summary>
        /// Lets a caller paint the badge onto any Graphics, for example an offscreen bitmap,
        /// without going through the host collection. The badge is drawn in bounds; its own
        /// Bounds are put back after.
        /// </summary>
        public void PaintDirectly(Graphics g, Rectangle bounds)
        {
            Rectangle own = this.Bounds;
            this.Bounds = bounds;
            // The clip rectangle passed on is the target bounds, and OnPaint draws relative to
            // Bounds, which now equals it.
            PaintEventArgs pea = new PaintEventArgs(g, bounds);
            OnPaint(pea);
            this.Bounds = own;
        }
        #endregion

        #region private Method

        private void DrawSingleLine(PaintEventArgs e)
        {

            Image cup = this.CupImage;
            Image golden = this.GoldenImage;
            Image copper = this.CopperImage;
            Image silver = this.SilverImage;

            if (cup == null || golden == null || copper == null || silver == null)
                return;

            this.BorderStyle = BorderStyle.None;

            // The caption for 0 appears only when DrawScoreLevel is set. With it off, both 0 and
            // -1 reach the icon branch, where every count is 0 because C# division and remainder
            // truncate toward zero (-1 % 3 is -1, so the loop does not run), and nothing is drawn.
            if (ScoreLevel == 0 && _drawScoreLevel) //显示新人0.
            {
                Font fontMiddle = new Font(this.Font.FontFamily, this.Font.Size
                    , FontStyle.Underline, GraphicsUnit.Point, this.Font.GdiCharSet);
                Color clr = Color.Blue;
                TextRenderer.DrawText(e.Graphics, "飞信新人", fontMiddle, this.Bounds, clr
                    , Color.Transparent, TextFormatFlags.VerticalCenter);

            }
            else if (ScoreLevel == -1 && _drawScoreLevel)
            {
                Font fontMiddle = new Font(this.Font.FontFamily, this.Font.Size
                    , FontStyle.Underline, GraphicsUnit.Point, this.Font.GdiCharSet);
                Color clr = Color.Blue;

                TextRenderer.DrawText(e.Graphics, "暂无等级", fontMiddle, this.Bounds, clr
                    , Color.Transparent, TextFormatFlags.VerticalCenter);

                return;
            }
            else
            {
                //先显示杯子;

                int cupCount = this.getCupCount(ScoreLevel);
                int goldenCount = this.getGoldCount(ScoreLevel);
                int sliverCount = this.getSliverCount(ScoreLevel);
                int cooperCount = this.getCopperCount(ScoreLevel);

                // Icons go left to right in descending value, each followed by a one-pixel gap;
                // level 50 draws cup, gold, gold, silver, copper, copper.
                float x = this.ClientRectangle.X;
                float y = this.ClientRectangle.Y;
                for (int i = 0; i < cupCount; i++)
                {
                    e.Graphics.DrawImage(cup, x, y);
                    x += (cup.Width + 1);
                }

                for (int i = 0; i < goldenCount; i++)
                {
                    e.Graphics.DrawImage(golden, x, y);
                    x += (golden.Width + 1);
                }

                for (int i = 0; i < sliverCount; i++)
                {
                    e.Graphics.DrawImage(silver, x, y);
                    x += (silver.Width + 1);
                }

                for (int i = 0; i < cooperCount; i++)
                {
                    e.Graphics.DrawImage(copper, x, y);

                    x += (copper.Width + 1);
                }
            }
        }

        private void DrawDoubleLine(PaintEventArgs e)
        {
            #region 先画图片

            Image cup = this.CupImage;
            Image golden = this.GoldenImage;
            Image copper = this.CopperImage;
            Image silver = this.SilverImage;

            if (cup == null || golden == null || copper == null || silver == null)
                return;
            this.BorderStyle = BorderStyle.None;
            //每行最多有4个图片位置空间；
            //从上到下，从左到右排列。

            #endregion

            if (ScoreLevel <= 0)
            {
                Font fontMiddle = new Font(this.Font.FontFamily, this.Font.Size
                        , FontStyle.Underline, GraphicsUnit.Point, this.Font.GdiCharSet);
                // Only 0 and -1 reach here from OnPaint. Each shows its caption in _textcolor, or
                // in blue when that is Color.Empty, whatever DrawScoreLevel is.
                switch (ScoreLevel)
                {
                    case 0:
                        if (_textcolor != Color.Empty)
                        {
                            TextRenderer.DrawText(e.Graphics, "飞信新人", fontMiddle, this.Bounds, _textcolor
                         , Color.Transparent, TextFormatFlags.VerticalCenter);
                        }
                        else
                        {
                            TextRenderer.DrawText(e.Graphics, "飞信新人", fontMiddle, this.Bounds, Color.Blue
                         , Color.Transparent, TextFormatFlags.VerticalCenter);
                        }
                        break;

                    case -1:
                        if (_textcolor != Color.Empty)
                        {
                            TextRenderer.DrawText(e.Graphics, "暂无等级", fontMiddle, this.Bounds, _textcolor
                            , Color.Transparent, TextFormatFlags.VerticalCenter);
                        }
                        else
                        {
                            TextRenderer.DrawText(e.Graphics, "暂无等级", fontMiddle, this.Bounds, Color.Blue
                            , Color.Transparent, TextFormatFlags.VerticalCenter);
                        }
                        return;

                    default:
                        break;
                }
            }
            else
            {
                int cupCount = this.getCupCount(ScoreLevel);
                int goldenCount = this.getGoldCount(ScoreLevel);
                int sliverCount = this.getSliverCount(ScoreLevel);
                int cooperCount = this.getCopperCount(ScoreLevel);


                float x = this.ClientRectangle.X, x1 = x;
                float y = this.ClientRectangle.Y, y1 = y;

                // y becomes the second row's top, one pixel below a gold icon's height, while x1
                // and y1 keep the first row's origin.
                y += golden.Height + 1;

                float cur_x = x;
                float cur_y = y1;
                int total_icon_count = 0;
                for (int i = 0; i < cupCount; i++)
                {
                    total_icon_count += 1;
                    e.Graphics.DrawImage(cup, cur_x, cur_y);
                    // After the fourth icon, drawing moves to the start of the second row. From
                    // then on cur_y equals y, so the remaining icons continue along that row with
                    // a two-pixel gap. The largest count is 8, at level 80 (two of each), which
                    // fills two rows of four.
                    if (total_icon_count >= 4 && y != cur_y)
                    {
                        cur_x = x1;
                        cur_y = y;
                    }
                    else
                    { 
                        cur_x += cup.Width + 2;
                    }
                }

                for (int i = 0; i < goldenCount; i++)
                {
                    total_icon_count += 1;
                    e.Graphics.DrawImage(golden, cur_x, cur_y);
                    if (total_icon_count >= 4 && y != cur_y)
                    {
                        cur_x = x1;
                        cur_y = y;
                    }
                    else
                    {
                        cur_x += copper.Width + 2;
                    }

                }

                for (int i = 0; i < sliverCount; i++)
                {
                    total_icon_count += 1;
                    e.Graphics.DrawImage(silver, cur_x, cur_y);
                    if (total_icon_count >= 4 && y != cur_y)
                    {
                        cur_x = x1;
                        cur_y = y;
                    }
                    else
                    {
                        cur_x += copper.Width + 2;
                    }
                }

                for (int i = 0; i < cooperCount; i++)
                {
                    total_icon_count += 1;
                    e.Graphics.DrawImage(copper, cur_x, cur_y);

                    if (total_icon_count >= 4 && y != cur_y)
                    {
                        cur_x = x1;
                        cur_y = y;
                    }
                    else
                    {
                        cur_x += copper.Width + 2;
                    }
                }
            }
        }
        #endregion
	}
}
