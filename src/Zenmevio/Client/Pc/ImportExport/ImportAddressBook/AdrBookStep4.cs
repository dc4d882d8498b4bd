/*
 * Shows wizard page 4, which lists contacts and a failure detail taken from static fields shared
 * through the base class. The hosting form calls UpdateControl before putting this page on screen.
 */
using System.Windows.Forms;
using Zenmevio.Client.Utils;
using Zenmevio.Client.Resource;
using WelreTia;
using Zenmevio.Client.Pc;
using Zenmevio.Client.Pc.BizControls;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public partial class AdrBookStep4 : ImportAdrBookStepBase
    {
        public AdrBookStep4()
        {
            // StepNum is set before the layout is built; the form's Prev handler reads it to pick
            // the page to go back to.
            base.StepNum = 4;
            InitializeComponent();

            this.xLabel1.Text = StringTable.AdrsBook.ImportFailContacts;
            this.xlabError.Text = StringTable.AdrsBook.ImportContactsReachLimit;

            base.EnablePrev = false;
            this.EnableNext = true;
        }

        public override void UpdateControl()
        {
            // detail and imports are static fields of the base class, which the form resets on
            // return to step 0 and when it closes.
            this.xlabError.Text = detail;
            foreach (ImportItem item in imports)
            {
                ListViewItem ss = new ListViewItem(new string[] { item.name, item.mob1, string.Format("错误原因：{0}", "dddd") });
                this.listView1.Items.Add(ss);
            }
        }
    }
}
