/*
 * Shows a two-level category picker as two linked drop-downs: the first lists the dictionary's
 * keys, the second lists the children of the selected key. Setting Categorys fills and sizes the
 * first box and selects its first item, which fires the selection handler that refills the second
 * box. Unselected must be set before Categorys, because the "-1" placeholder items are only added
 * when a box is filled. Value reads the deepest real selection, and its setter needs Categorys to
 * be set first.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using WelreTia;

namespace Zenmevio.Client.Pc
{
    /// <summary>
    /// 个人分组分类Combobox自定义控件。
    /// </summary>
    public partial class GroupCategory : UserControl
    { 
        private IFrameworkWindow _framework;
        /// <summary>
        /// Maps each first-level category to its second-level list. It stays null until Categorys
        /// is assigned.
        /// </summary>
        private Dictionary<PersonalGroupCategory.Category, List<PersonalGroupCategory.Category>> _categorys;
        private bool _unselected;     

        /// <summary>
        /// 个人分组分类 构造类。
        /// </summary>
        public GroupCategory()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 个人分组集合属性。
        /// 设置并初始化combobox的数据源。
        /// </summary>
        public Dictionary<PersonalGroupCategory.Category, List<PersonalGroupCategory.Category>> Categorys
        {
            set
            {
                _categorys = value;
                // The data sources are unbound first because WinForms does not allow Items to be
                // modified while a DataSource is set.
                xcmbCategoryOne.DataSource = null;
                xcmbCategoryTwo.DataSource = null;
                xcmbCategoryOne.Items.Clear();
                xcmbCategoryTwo.Items.Clear();
                

                PersonalGroupCategory.Category c;
                if (_unselected)
                {
                    c = new PersonalGroupCategory.Category();
                    c.Id = "-1";
                    c.Name = "-请选择-";
                    xcmbCategoryOne.Items.Add(c);
                }

                int maxLength = 1;//用于计算combobox控件的长度
                foreach (PersonalGroupCategory.Category c1 in value.Keys)
                {   
                   
                    xcmbCategoryOne.Items.Add(c1);
                    if (c1.Name.Length > maxLength)//根据大类名字长度改变控件的长度
                        maxLength = c1.Name.Length;
                }

                // The first box's items were just cleared, so its index is -1. Moving it to 0
                // raises SelectedIndexChanged, which fills the second box.
                if (xcmbCategoryOne.Items.Count > 0)
                    xcmbCategoryOne.SelectedIndex = 0; //加载完各个Combobox后 初始化，防止为空时报错

                // The width estimate is 20 pixels per character of the longest key name. With a
                // control width of 181, names of 3 characters give 60, so the second box gets
                // 181-60-5=116 pixels. Names of 10 characters give 200, which is at least 181, so
                // the first box gets 181/2-5=85 and the second gets 91.
                int lm = maxLength * 20;
                if (lm >= this.Width)
                    xcmbCategoryOne.Width = (this.Width / 2) - 5;
                else
                    xcmbCategoryOne.Width = lm;

                xcmbCategoryTwo.Width = this.Width - xcmbCategoryOne.Width - 5;
                xcmbCategoryTwo.Left = xcmbCategoryOne.Right + 5;
            }
        }

        /// <summary>
        /// 表示是否显示“请选择”项
        /// </summary>
        public bool Unselected
        {
            set
            {
                _unselected = value;
                // Only the current selections and the text are reset here. Placeholder items
                // appear only on the next fill.
                if (_unselected)
                {
                    xcmbCategoryOne.SelectedItem = null;
                    xcmbCategoryTwo.SelectedItem = null;
                    xcmbCategoryOne.Text = Zenmevio.Client.Resource.StringTable.GroupCategory.PleaseSelect;
                    xcmbCategoryTwo.Text = Zenmevio.Client.Resource.StringTable.GroupCategory.PleaseSelect;
                }
            }
        }

        /// <summary>
        /// 用户选中的分类编码
        /// </summary>
        public string Value
        {
            get
            {
                // The second box wins unless its "-1" placeholder is selected. Otherwise the first
                // box's Id is returned, which may itself be the "-1" placeholder. With nothing
                // selected, "-1" is returned.
                PersonalGroupCategory.Category category = xcmbCategoryTwo.SelectedItem as PersonalGroupCategory.Category;
                if (category != null && category.Id != "-1")
                    return category.Id;

                category = xcmbCategoryOne.SelectedItem as PersonalGroupCategory.Category;
                if (category != null)
                    return category.Id;

                return "-1";
            }
            set
            {
                if (value == "-1")
                    return;
                // A match on a key selects that key and stops the search. The break inside the
                // child loop only leaves that key's list.
                foreach (PersonalGroupCategory.Category pc in _categorys.Keys)                
                {
                    if (pc.Id == value)
                    {
                        xcmbCategoryOne.SelectedItem = pc;
                        break;
                    }

                    foreach (PersonalGroupCategory.Category pOC in _categorys[pc])
                    {
                        if (pOC.Id == value)
                        {
                            // The parent is selected first because that fires the handler that
                            // refills the second box. Only after that is the child among its
                            // items.
                            xcmbCategoryOne.SelectedItem = pc;
                            xcmbCategoryTwo.SelectedItem = pOC;
                            break;
                        }
                    }
                }
            }
        }

       

        private void xcmbCategoryOne_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (xcmbCategoryOne.SelectedItem != null)
            {
                //清空子类集合
                xcmbCategoryTwo.Items.Clear();

                PersonalGroupCategory.Category category = xcmbCategoryOne.SelectedItem as PersonalGroupCategory.Category;

                if (_unselected)
                {
                    PersonalGroupCategory.Category c = new PersonalGroupCategory.Category();
                    c.Id = "-1";
                    c.Name = "-请选择-";
                    c.Parent = category;
                    xcmbCategoryTwo.Items.Add(c);
                }

                // A selection with no entry in the dictionary leaves the second box holding at
                // most the placeholder.
                if (_categorys.ContainsKey(category))
                {
                    foreach (PersonalGroupCategory.Category twoCategory in _categorys[xcmbCategoryOne.SelectedItem as PersonalGroupCategory.Category])
                    {
                        
                        xcmbCategoryTwo.Items.Add(twoCategory);
                    }
                }                

                if (xcmbCategoryTwo.Items.Count > 0)
                    xcmbCategoryTwo.SelectedIndex = 0; //加载完二级分类后 初始化二级分类，防止报错
            }

        }
    }
}
