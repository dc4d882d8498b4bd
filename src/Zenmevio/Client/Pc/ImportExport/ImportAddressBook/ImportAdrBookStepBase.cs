/*
 * Holds the state of a multi-step address book import in static fields that every step instance
 * shares: the items to import, add and update counts, and errors. Steps report a step number to
 * subscribers through FireStep. The next step defaults to the one after the current step.
 */
using System;
using System.Collections.Generic;
using Zenmevio.Client.Pc.BizControls;
using Zenmevio.Client.Pc.ScheduleSmsUI;

namespace Zenmevio.Client.Pc.ImportExport.ImportAddressBook
{
    public class ImportAdrBookStepBase : StepControlBase
    {
        public static string detail;
        public static string info;
        public static List<ImportItem> imports = new List<ImportItem>();
        public static int AddCount = 0;
        public static int UpdateCount = 0;
        public static List<ErrorItem> ImportErrorList = new List<ErrorItem>();
        public class StepEventArgs : EventArgs
        {
            int stepNo;
            public StepEventArgs(int step)
            {
                stepNo = step;
            }
            public int StepNo
            {
                get { return stepNo; }
            }
        }
        public event EventHandler<StepEventArgs> FireStep;
        protected virtual void OnStepChanged(StepEventArgs e)
        {
            // Copying the delegate first means a subscriber removed between the null check and the
            // call cannot cause a null call.
            EventHandler<StepEventArgs> handler = FireStep;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        public virtual void UpdateControl()
        {
            ;
        }

        public virtual void GetData(bool Import)
        {
            ;
        }

        int _nextStep;
        public int NextStep { get {
            // Zero means unset, so StepNum 2 gives 3; setting 0 restores this default.
            if (_nextStep == 0)
                return StepNum + 1;
            return _nextStep;
        } set {
            _nextStep = value;
        } }
    }
}
