using System.Drawing;

namespace Zenmevio.Client.Pc.Controls
{
    /// <summary>
    /// Image button named by state: it is an XButton whose normal, hover, pushed and disabled
    /// images go by these names, drawn as given (no theme colour).
    /// </summary>
    public class UButton : XButton
    {
        public UButton()
        {
            ChangeSkin = false;
        }

        public Image NormalBackgroundImage
        {
            get { return BackgroundImage; }
            set { BackgroundImage = value; }
        }

        public Image HoverBackgroundImage
        {
            get { return BackgroundImageHover; }
            set { BackgroundImageHover = value; }
        }

        public Image PushedBackgroundImage
        {
            get { return BackgroundImageDown; }
            set { BackgroundImageDown = value; }
        }

        public Image DisabledBackgroundImage
        {
            get { return BackgroundImageDisable; }
            set { BackgroundImageDisable = value; }
        }
    }
}
