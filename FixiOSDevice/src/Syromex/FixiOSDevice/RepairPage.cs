/*
 * Hosts the repair wizard's five steps as child pages in one page control and switches between
 * them. The constructor registers this instance in the service provider as IRepairPageNavigate, so
 * other code can call the Show methods to move between steps. Each switch goes through
 * ChangeActivePage, which calls OnPageLeave on the outgoing page and OnPageEnter on the incoming
 * one. HasRepairing reports whether the download or repairing step is showing.
 */
using System;
using System.Diagnostics;


namespace Syromex.FixiOSDevice
{
    public partial class RepairPage : WUL.Ctrls.GUserControl,IRepairPageNavigate, IPage
    {
        private DownloadPage downloadPage;
        private RepairingPage repairingPage;
        private FinishPage finishPage;
        private StartPage startPage;
        private VerifyingPage verifyingPage;

        /// <summary>
        /// True only while the download or repairing step is active; on the start, verify or finish
        /// step it is false.
        /// </summary>
        public bool HasRepairing
        {
            get
            {
                return pcRepair.ActivePage == repairingPage
                    || pcRepair.ActivePage == downloadPage;
            }
        }

        public RepairPage()
        {
            InitializeComponent();

            // Removing before adding replaces any registration left by an earlier instance with
            // this one.
            FixiOSDeviceServiceProvider.Instance.RemoveService(typeof(IRepairPageNavigate));
            FixiOSDeviceServiceProvider.Instance.AddService(typeof(IRepairPageNavigate), this);

            // CreatePage must run first: the page fields stay null until it assigns them, so
            // showing the start page earlier would pass null.
            CreatePage();
            this.ChangeActivePage(startPage, null);
        }

        /// <summary>
        /// Forwards to the download page whichever step is currently shown.
        /// </summary>
        public void StopDownload()
        {
            this.downloadPage.StopDownload();
        }

        private void CreatePage()
        {
            this.startPage = new StartPage();
            this.pcRepair.GControls.Add(this.startPage);

            this.downloadPage = new DownloadPage();
            this.pcRepair.GControls.Add(this.downloadPage);

            this.repairingPage = new RepairingPage();
            this.pcRepair.GControls.Add(this.repairingPage);

            this.finishPage = new FinishPage();
            this.pcRepair.GControls.Add(this.finishPage);

            this.verifyingPage = new VerifyingPage();
            this.pcRepair.GControls.Add(this.verifyingPage);
        }

        /// <summary>
        /// An exception from a page is only traced, and so is a page that is not an IPage, because
        /// the as-cast then gives null and the call throws. The switch to activePage happens either
        /// way. OnPageEnter always receives null as prevPage.
        /// </summary>
        private void ChangeActivePage(WUL.Ctrls.GControl activePage, object param)
        {
            if (this.pcRepair.ActivePage != null)
            {
                try
                {
                    (this.pcRepair.ActivePage as IPage).OnPageLeave();
                    Trace.WriteLine("Leave Page:  Repair_" + this.pcRepair.ActivePage.Name);
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLine(ex.Message, "OnPageLeave:Repair_");
                    Trace.WriteLine(this.pcRepair.ActivePage.ToString(), "OnPageLeave:Repair_");
                }
            }

            this.pcRepair.ActivePage = activePage;
            if (this.pcRepair.ActivePage != null)
            {
                try
                {
                    (this.pcRepair.ActivePage as IPage).OnPageEnter(null, param);
                    Trace.WriteLine("Enter Page: Repair_" + activePage.Name);
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLine(ex.Message, "OnPageEnter:Repair_");
                    Trace.WriteLine(this.pcRepair.ActivePage.ToString(), "OnPageEnter:Repair_");
                }
            }
            
        }

        #region IRepairPageNavigate members

        void IRepairPageNavigate.ShowDownloadPage(object param)
        {
            this.ChangeActivePage(downloadPage, param);
        }

        void IRepairPageNavigate.ShowRepairPage(object param)
        {
            this.ChangeActivePage(repairingPage, param);
        }

        void IRepairPageNavigate.ShowFinishPage(object param)
        {
            this.ChangeActivePage(finishPage, param);
        }

        void IRepairPageNavigate.ShowStartPage(object param)
        {
            this.ChangeActivePage(startPage, param);
        }

        void IRepairPageNavigate.ShowVerifyPage(object param)
        {
            this.ChangeActivePage(verifyingPage, param);
        }

        #endregion

        #region IPage members

        /// <summary>
        /// Left empty: this host's own lifecycle calls do nothing, while the child pages get theirs
        /// from ChangeActivePage.
        /// </summary>
        public void OnPageEnter(object prevPage, object param)
        {
        }

        public void OnPageLeave()
        {
            
        }

        public void OnAfterEnter()
        {
            
        }

        #endregion
    }
}
