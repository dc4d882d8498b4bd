/*
 * Bundles a small image with three strings: resource, name and tip text. Disposal releases only
 * the image, either through the public Dispose or the finalizer, and both routes go through
 * Dispose(bool).
 */
using System;

using System.Drawing;
namespace Zenmevio.Client.Pc.Controls
{
    public class ResourceInfo:IDisposable
    {
        Image _Microimage;
        string _Resource;
        string _Name;
        string _TipText;

        /// <summary>
        /// Values are stored through the properties without checks, so null arguments are kept as
        /// they are.
        /// </summary>
        public ResourceInfo(Image microImage,string resource,string name, string tipText)
        {
            this.Microimage = microImage;
            this.Resource = resource;
            this.Name = name;
            this.TipText = tipText;
        }

        public Image Microimage
        {
            get { return _Microimage; }
            set { _Microimage = value; }
        }
        public string Resource
        {
            get { return _Resource; }
            set { _Resource = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string TipText
        {
            get { return _TipText; }
            set { _TipText = value; }
        }


        #region IDisposable 成员

        public void Dispose()
        {
            Dispose(true);
            // Once cleanup has run, the finalizer is skipped.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// 析构函数
        /// </summary>
        ~ResourceInfo()
        {
            Dispose(false);
        }
        /// <summary>
        /// The image is disposed whatever the value of disposing. Nulling the field makes a
        /// repeated call do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_Microimage != null)
            {
                _Microimage.Dispose();
                _Microimage = null;
            }
        }
        #endregion
    }
}
