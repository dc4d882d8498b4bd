/*
 * Draws one image from its style at a position worked out from style settings, and can make one
 * exact color transparent. ElementStaticStyle reads position, size, alignments, the bitmap and the
 * transparent color from XML attributes. OnSizeChanged turns the style position into window
 * coordinates for the new window size, and OnPaint then draws the bitmap there at its own pixel
 * size. The element turns off HandleMouse, and ChangeColor recolors the stored bitmap.
 */
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using Zenmevio.Client.Utils;

namespace	Zenmevio.Client.Pc
{
	/// <summary>
	/// 静态元素用来呈现一个背景图片。 （例如一个圆图片）
	/// </summary>
	internal class ElementStatic : Element
	{
		public ElementStaticStyle Style
		{
			get
			{
				return (ElementStaticStyle)this._style;
			}
		}

		public ElementStatic()
		{
			this._style = new ElementStaticStyle();
			// With HandleMouse off, ElementsManager leaves this element out of every hit test, so
			// it never gets hover, leave or down events.
			this.HandleMouse = false;
		}
		
		public override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			if( !this.Visible )
				return;
			Graphics g = e.Graphics;
			System.Drawing.Image style_image = this.Style.Image;
			// A style whose "image" attribute gave no bitmap paints nothing.
			if (style_image == null)
				return;
			if (this.Style.TransParentColor != null)
			{
				System.Drawing.Imaging.ImageAttributes ia = new System.Drawing.Imaging.ImageAttributes();
				// The low and high keys are the same color, so only pixels of exactly that color
				// become transparent.
				ia.SetColorKey(this.Style.TransParentColor.Color, this.Style.TransParentColor.Color);	
				// The target rectangle takes its size from the bitmap, not from _size, so the
				// image is drawn unscaled at _location.
				g.DrawImage(style_image
					,new Rectangle( this._location.X,this._location.Y,style_image.Width, style_image.Height ),
					0, 
					0, 
					style_image.Width, 
					style_image.Height,
					GraphicsUnit.Pixel,
					ia
					);
			}
			else
			{
				g.DrawImage(
					style_image,new Rectangle( this._location.X,this._location.Y,style_image.Width, style_image.Height )
					,
					0, 
					0, 
					style_image.Width, 
					style_image.Height,
					GraphicsUnit.Pixel);
			}
		}


		public override void OnSizeChanged(int w, int h)
		{
			// This runs on each window resize, because the position depends on the alignments and
			// the new window size.
			this._size = this.Style._size;
			this._location = EStyleBase.StyleLocationToWindowLocation(
				this.Style._location, 
				this.Style._xAlignment, 
				this.Style._yAlignment, 
				new Size(w, h));
		}


	}

	internal class ElementStaticStyle : EStyleBase
	{
		private Bitmap _image = null;
		public Bitmap Image
		{
			set 
			{ 
				// The setter disposes the old bitmap before storing the new one, so the style owns
				// its bitmap and callers must not use the old one afterwards.
				if (this._image != null) 
				{ 
					this._image.Dispose(); 
					this._image = null; 
				} 
				this._image = value;
			}
			get{ return this._image;}
		}
		public Point _location;
		public Size _size;
		public EAlignment _xAlignment;				//x轴方向的对齐方式 
		public EAlignment _yAlignment;				//y轴方向的对齐方式 
		private RGB _transParentColor = null;
		/// <summary>
		/// Image transparent color
		/// </summary>
		internal RGB TransParentColor
		{
			get{ return this._transParentColor; }
			set{this._transParentColor=value;}
		}

		protected override void LoadStyle(XmlElement elem)
		{
			base.LoadStyle (elem);
			this._location.X = this.GetIntegerAttribute ( elem, "left" );
			this._location.Y = this.GetIntegerAttribute ( elem, "top" );

			this._size.Width = this.GetIntegerAttribute( elem, "width" );
			this._size.Height = this.GetIntegerAttribute ( elem, "height" );

			this._xAlignment = EStyleBase.AlignmentStringToValue( 
				this.GetStringAttribute( elem, "xAlignment" ), 
				EAlignment.EAlignment_Begin );

			this._yAlignment = EStyleBase.AlignmentStringToValue( 
				this.GetStringAttribute( elem, "yAlignment" ),
				EAlignment.EAlignment_Middle );

			// Loading again goes through the setter, so the bitmap loaded before is disposed.
			this.Image = this.GetImageAttribute( elem, "image" );
			this.TransParentColor = this.GetRGBAttribute( elem, "transColor" );

		}



		public override void Dispose ()
		{
			base.Dispose();
			this._image = null;
			// The alignments are reset to the same values LoadStyle passes as the second argument
			// when parsing "xAlignment" and "yAlignment".
			this._location = Point.Empty;

			this._size = Size.Empty;
			this._xAlignment = EAlignment.EAlignment_Begin;
			this._yAlignment = EAlignment.EAlignment_Middle;
			this._transParentColor = null;
		}

		public override void ChangeColor(int hue, double sat, double lum)
		{
			// The field is passed by ref, so a bitmap written back by HSLFilter is stored directly
			// and does not go through the Image setter.
			HSLFilter.ChangeImageColor(ref this._image, hue, sat, lum, this.TransParentColor);
			base.ChangeColor(hue, sat, lum);
		}
	}
}
