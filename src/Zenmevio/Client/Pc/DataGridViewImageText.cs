/*
 * A value object that holds an image and a text, plus a column and cell pair that paints it in a
 * DataGridView. The cell first lets the text-box base paint the cell, then draws the image centred
 * in a 32 by 32 box at the cell's left edge and the text 40 pixels to the right. The value object
 * owns its image, font and brush, and Dispose releases all three.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// The image given to the constructor is disposed along with this object, so it must not be
    /// used elsewhere after Dispose.
    /// </summary>
    public class DataGridViewImageText : IDisposable
    {
        private Image _Image;
        private string _Text;
        private Font _Font;
        private Brush _Brush;

        /// <summary>
        /// With no image and empty text, the cell's Paint draws nothing beyond the base cell.
        /// </summary>
        public DataGridViewImageText():this(null, string.Empty) { }

        public DataGridViewImageText(Image image, string text)
        {
            _Image = image;
            _Text = text;
            // Each instance makes its own 9-point font and black brush, which Dispose releases.
            _Font = new Font("宋体", 9);
            _Brush = new SolidBrush(Color.Black);
        }

        public Image MyImage
        {
            get { return _Image; }
            set { _Image = value; }
        }

        public string MyText
        {
            get { return _Text; }
            set { _Text = value; }
        }

        public Font Font
        {
            get { return _Font; }
            set { _Font = value; }
        }

        public Brush Brush
        {
            get { return _Brush; }
            set { _Brush = value; }
        }

        #region IDisposable 成员

        /// <summary>
        /// Each member is set to null after it is disposed, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_Brush != null)
            {
                _Brush.Dispose();
                _Brush = null;
            }
            if (_Font != null)
            {
                _Font.Dispose();
                _Font = null;
            }
            if (_Image != null) {
                _Image.Dispose();
                _Image = null;
            }
        }

        #endregion
    }

    public class DataGridViewImageTextColumn : DataGridViewColumn
    {
        /// <summary>
        /// New rows in this column get a clone of a DataGridViewImageTextCell, since that cell is
        /// passed as the template.
        /// </summary>
        public DataGridViewImageTextColumn() : base(new DataGridViewImageTextCell()) { }

        public override DataGridViewCell CellTemplate {
            get { return base.CellTemplate; }
            set { base.CellTemplate = value; }
        }
    }

    public class DataGridViewImageTextCell : DataGridViewTextBoxCell
    {
        public DataGridViewImageTextCell() { }

        /// <summary>
        /// 重绘数据列
        /// </summary>
        protected override void Paint(Graphics graphics,
            Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // The value must be a non-null DataGridViewImageText, because its members are read
            // later without a check.
            DataGridViewImageText valuet = (DataGridViewImageText)value;
            // The base call draws background, borders and selection first, so the image and text
            // end up on top.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState,
                       value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            int OffsetXImage = 2;
            int OffsetXText = 40;
            // The container saves the graphics state, so the SetClip below is undone at
            // EndContainer.
            GraphicsContainer gct = graphics.BeginContainer();
            if (valuet.MyImage != null)
            {
                graphics.SetClip(cellBounds);
                // An image wider or taller than 32 pixels is not drawn. A 16 by 16 image is placed
                // (32 - 16) / 2 = 8 pixels right of and below the cell's top-left corner.
                if (valuet.MyImage.Width <= 32 && valuet.MyImage.Height <= 32)
                {
                    graphics.DrawImage(valuet.MyImage, new Rectangle(cellBounds.X + (32 - valuet.MyImage.Width) / 2, cellBounds.Y + (32 - valuet.MyImage.Height) / 2, valuet.MyImage.Width, valuet.MyImage.Height));
                }
            }
            if (!string.IsNullOrEmpty(valuet.MyText))
            {
                // X is cell X plus 40, past the 32-pixel image box. Y centres the font height and
                // adds OffsetXImage (2) downward: with a cell 36 high and a font 12 high, y = top
                // + 2 + 12 = top + 14.
                graphics.DrawString(valuet.MyText, valuet.Font, valuet.Brush, cellBounds.X + OffsetXText, cellBounds.Y + OffsetXImage + (cellBounds.Height - valuet.Font.Height) / 2);
            }
            graphics.EndContainer(gct);
        }

        public override object Clone()
        {
            return base.Clone();
        }

        /// <summary>
        /// Both the value type and the formatted value type are the image-text object, so the grid
        /// passes it unchanged to Paint.
        /// </summary>
        public override Type FormattedValueType
        {
            get
            {
                return typeof(DataGridViewImageText);
            }
        }

        public override Type ValueType
        {
            get
            {
                return typeof(DataGridViewImageText);
            }
        }

    }
}
