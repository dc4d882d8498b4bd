/*
 * Shows the import failure page: string-table captions are set once, and UpdateControl shows the
 * shared detail text as the reason. Only Prev is enabled.
 */
using System.Windows.Forms;
using WelreTia;
using Zenmevio.Client.Resource;
using Zenmevio.Client.Pc.Controls;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public partial class AdrBookStep3 : ImportAdrBookStepBase
    {

        public AdrBookStep3()
        {
            this.StepNum = 3;
            InitializeComponent();
            xlbError.Text = StringTable.AdrsBook.ReadContactsInfoFail;
            xLabel1.Text = StringTable.AdrsBook.ErrorReason;
            this.EnablePrev = true;
            this.EnableNext = false;
        }

        public override void UpdateControl()
        {
            xlabDetail.Text = ImportAdrBookStepBase.detail;
        }
    }
}
