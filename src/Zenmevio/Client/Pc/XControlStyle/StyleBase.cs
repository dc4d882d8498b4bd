/*
 * Base for control styles. SetStyle lets a subclass read its settings from an XML element through
 * LoadStyle, sets UseTheme and raises StyleChanged. SetDefaultStyle clears UseTheme, lets
 * SetDefaultValue restore defaults and raises the same event. ChangeColor raises ColorChanged, and
 * the protected helpers read image and integer attributes from an element.
 */
namespace Zenmevio.Client.Pc.XControlStyle
{
    using System;
    using System.Xml;

    /// <summary>
    /// 控件样式基类
    /// </summary>  
    public abstract class StyleBase
    {
        /// <summary>
        /// 接受样式改变事件
        /// </summary>
        public event EventHandler StyleChanged;

        /// <summary>
        /// 颜色改变事件
        /// </summary>
        public event EventHandler ColorChanged;
        /// <summary>
        /// 是否使用主题
        /// </summary>
        private bool _UseTheme = false;
        /// <summary>
        /// 是否使用主题
        /// </summary>
        public bool UseTheme
        {
            get { return this._UseTheme; }
            set { this._UseTheme = value; }
        }


        #region IStyle 成员

        /// <summary>
        /// 样式加载
        /// </summary>
        protected virtual void LoadStyle(XmlElement elem)
        {
        }

        /// <summary>
        /// Called by SetDefaultStyle. It is empty here, so a subclass that does not override it
        /// keeps its current values.
        /// </summary>
        protected virtual void SetDefaultValue()
        {
        }

        /// <summary>
        /// 改变颜色
        /// </summary>
        public virtual void ChangeColor(int hue, double sat, double lum)
        {
            // Raises ColorChanged with a null sender. Overrides that call the base keep the
            // notification.
            if (this.ColorChanged != null)
            {
                this.ColorChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// 样式改变时调用,设置样式
        /// </summary>
        public void SetStyle(XmlElement elem)
        {
            // LoadStyle runs before UseTheme is set, so a subclass that reads UseTheme inside it
            // still sees the previous value.
            this.LoadStyle(elem);
            this.UseTheme = true;
            if (this.StyleChanged != null)
            {
                // Listeners receive null as the sender.
                this.StyleChanged(null, EventArgs.Empty);
            }
        }


        public void SetDefaultStyle()
        {
            this.UseTheme = false;
            this.SetDefaultValue();
            if (this.StyleChanged != null)
            {
                this.StyleChanged(null, EventArgs.Empty);
            }
        }
        #endregion

        #region 辅助函数
        protected System.Drawing.Bitmap GetImageAttribute(XmlElement elem, string attrName)
        {
            System.Drawing.Bitmap img = null;
            // A missing attribute gives null. The attribute value is resolved to a file path
            // through ThemeManager before loading.
            if (elem.HasAttribute(attrName))
            {
                try
                {
                    img = new System.Drawing.Bitmap(
                        Zenmevio.Client.Pc.Theme.ThemeManager.GetImagePath(
                        elem.GetAttribute(attrName)));

                }
                catch (Exception ex)
                {
                    // The new exception's message is the original message followed by ':' and the
                    // attribute name, so it shows which attribute failed.
                    throw new Exception(ex.Message + ":" + attrName);
                }
            }
            return img;
        }

        protected int GetIntegerAttribute(XmlElement elem, string attrName)
        {
            int ret = 0;
            if (elem.HasAttribute(attrName))
            {
                // A missing or unparsable attribute gives 0, because TryParse sets ret to 0 on
                // failure.
                int.TryParse(elem.GetAttribute(attrName), out ret);
            }
            else
            {
                ret = 0;
            }
            return ret;
        }

        #endregion

    }
}
