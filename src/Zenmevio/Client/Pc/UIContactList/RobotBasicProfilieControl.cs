using System;
using System.Drawing;
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Utils;

namespace Zenmevio.Client.Pc.UIContactList
{
    /// <summary>
    /// The profile page of a service robot: its name and what it says about itself, and the name
    /// shown for it in my list, which the user may change like a buddy's local name.
    /// </summary>
    public class RobotBasicProfilieControl : ProfileControlBase
    {
        private readonly Contact _contact;
        private readonly PictureBox pbPortrait;
        private readonly Label lblName;
        private readonly Label lblMood;
        private readonly TextBox txtLocalName;

        public RobotBasicProfilieControl(IFrameworkWindow framework, Contact contact)
        {
            _contact = contact;
            pbPortrait = new PictureBox();
            pbPortrait.Location = new Point(15, 15);
            pbPortrait.Size = new Size(96, 96);
            pbPortrait.SizeMode = PictureBoxSizeMode.Zoom;
            lblName = new Label();
            lblName.Location = new Point(125, 20);
            lblName.Size = new Size(280, 20);
            lblName.Font = new Font(Font, FontStyle.Bold);
            lblMood = new Label();
            lblMood.Location = new Point(125, 45);
            lblMood.Size = new Size(280, 60);
            Label lblLocal = new Label();
            lblLocal.Text = "显示名称：";
            lblLocal.Location = new Point(15, 128);
            lblLocal.AutoSize = true;
            txtLocalName = new TextBox();
            txtLocalName.Location = new Point(90, 125);
            txtLocalName.Size = new Size(200, 21);
            txtLocalName.MaxLength = 64;
            txtLocalName.TextChanged += delegate { Modified = true; };
            Controls.AddRange(new Control[] { pbPortrait, lblName, lblMood, lblLocal, txtLocalName });
            Size = new Size(420, 170);
        }

        public override bool UpdateData(bool update)
        {
            try
            {
                if (update)
                {
                    _contact.PersonalInfo.Name.UserSetDataProposedValue = txtLocalName.Text.Trim();
                }
                else
                {
                    lblName.Text = _contact.PersonalInfo.Nickname.Value;
                    lblMood.Text = _contact.Presence.MoodPhrase;
                    pbPortrait.Image = _contact.PersonalInfo.Portrait;
                    txtLocalName.Text = _contact.PersonalInfo.Name.UserSetDataProposedValue;
                }
                Modified = false;
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException(ex);
                return false;
            }
            return true;
        }
    }
}
