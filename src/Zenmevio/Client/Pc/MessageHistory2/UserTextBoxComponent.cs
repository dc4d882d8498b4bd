/*
 * Text box that drops WM_CONTEXTMENU in WndProc, so no context menu opens, and passes every other
 * message on to the base TextBox.
 */
using System.Windows.Forms;

namespace Zenmevio.Client.Pc.MessageHistory2
{
	public partial class UserTextBoxComponent : TextBox
	{
		#region Field

		const int WM_CONTEXTMENU = 0x7b;

		#endregion

		public UserTextBoxComponent()
		{
			InitializeComponent();
		}

		public UserTextBoxComponent( System.ComponentModel.IContainer container )
		{
			container.Add( this );

			InitializeComponent();
		}

		protected override void WndProc( ref System.Windows.Forms.Message m )
		{
			if( m.Msg == WM_CONTEXTMENU )
			{
				return;
			}
			base.WndProc( ref m );
		}
	}
}
