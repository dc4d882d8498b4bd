using System.Drawing;
using System.Windows.Forms;

namespace Zenmevio.Client.Pc
{
	/// <summary>
	/// This is used as a container for other Element to hold in using some appropriate location.
	/// </summary>
	internal class GroupPanel : ElementPanel
	{
		private Panel _panel;

		public GroupPanel( Panel pa )
		{
			this._panel = pa;
			HandleMouse =false;
		}

		public Image _curImage;

		public Image Image
		{
			set{ this._curImage = value; this.RaiseInvalidate( false );}

		}


		public override void OnSizeChanged(int w, int h)
		{
			base.OnSizeChanged (w, h);
			// The hosted panel sits inside the element rectangle shrunk by the padding, e.g. a
			// 200x100 element with 5 padding on each side gives a 190x90 panel.
			this._panel.Location = new Point( this._location.X + this.Style._paddingLeft, this._location.Y + this.Style._paddingTop );
			this._panel.Size =new Size( this._size.Width - this.Style._paddingLeft - this.Style._paddingRight, this._size.Height - this.Style._paddingTop - this.Style._paddingBottom );
		}
	}
}
