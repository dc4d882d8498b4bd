/*
 * A base Windows Forms user control that holds a shared ProvsionData object and an error message
 * for the controls derived from it, which override ID, GetValidData and ErrorMessage. Used
 * unchanged, it reports ID 0 and never reports valid data.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;

using WelreTia;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;

namespace Zenmevio.Client.Pc.Provsion2 {
	public class ProfileControlBase : UserControl {
        protected ProvsionData _pdata;
        protected string _errorMessage;

        private IContainer components;

        public ProfileControlBase() {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before the data is
        /// stored; using the parameterless constructor directly leaves _pdata null.
        /// </summary>
        public ProfileControlBase(ProvsionData pdata)
            : this() {
            _pdata = pdata;
        }

        public virtual int ID {
            get {
                return 0;
            }
        }

        /// <summary>
        /// Returns false, so ErrorMessage stays null unless a derived class sets _errorMessage.
        /// </summary>
        public virtual bool GetValidData() {
            return false;
        }

        public virtual string ErrorMessage {
            get {
                return _errorMessage;
            }
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing) {
            // The container is created in InitializeComponent and is released only on an explicit
            // dispose, not during finalization.
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
