/*
 * Holds the layout of one clickable row: its hit-test rectangle, display text and target URL, with
 * font, color and point beside them, all as plain get/set properties with no checks.
 */
using System.Drawing;







namespace Zenmevio.Client.Pc
{
	class RectangleInfo
	{
		private Rectangle _rectangle;
		private Font _font;
		private System.Drawing.Color _color;
		private Point _point;
		private string _text;
		/// <summary>
		/// Url stays null unless a caller sets it, and RollBar's click handler skips rows whose Url
		/// is null.
		/// </summary>
		private string _url;

		public Rectangle rectangle
		{
			get { return _rectangle; }
			set { _rectangle = value; }

		}

		public Font font
		{
			get { return _font; }
			set { _font = value; }
		}

		public Color color
		{
			get { return _color; }
			set { _color = value; }
		}


		public Point point
		{
			get { return _point; }
			set { _point = value; }
		}

		public string text
		{
			get { return _text; }
			set { _text = value; }
		}

		public string Url
		{
			get { return _url; }
			set { _url = value; }
		}

	}
}
