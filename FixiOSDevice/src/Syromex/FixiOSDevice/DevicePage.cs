/*
 * Defines a family of exceptions that share the AppleException base, a Stream adapter over a
 * Service connection, and DevicePage, a user control that shows one repair sub-page at a time
 * inside pcRepair. DevicePage registers itself as the IDevicePageNavigate service when it is
 * built, so other code can ask it to switch pages through that interface. It creates three pages
 * up front and the others on their first Show call, then keeps and reuses them. Each switch goes
 * through ChangeActivePage, which calls OnPageLeave on the old page, sets the new active page and
 * calls OnPageEnter with the previous page and the caller's param. ServiceStream checks its
 * arguments and passes Read and Write to the Service's Receive and Send, and it refuses seeking.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// Common base for most of the exception types below, so one catch of AppleException handles
    /// all of them.
    /// </summary>
    public class AppleException : System.Exception
    {
        public AppleException()
            : base()
        {
        }
    }

    public class PlistException : AppleException
    {
        public PlistException()
            : base()
        {
        }
    }

    public class MuxException : AppleException
    {
        public MuxException()
            : base()
        {
        }
    }

    public class BadVersionException : AppleException
    {
        public BadVersionException()
            : base()
        {
        }
    }

    public class SyncRefusedException : AppleException
    {
        private String reason;

        /// <summary>
        /// The reason is stored exactly as given, including null, and is exposed read-only through
        /// Reason.
        /// </summary>
        public SyncRefusedException(String reason)
            : base()
        {
            this.reason = reason;
        }

        public String Reason
        {
            get { return reason; }
        }
    }

    public class CancelledException : AppleException
    {
        /// <summary>
        /// The empty-string default is always overwritten by the constructor, so a null argument
        /// leaves Reason null.
        /// </summary>
        private String reason = string.Empty;

        public CancelledException(String reason)
        {
            this.reason = reason;
        }

        public String Reason
        {
            get { return reason; }
        }
    }

    public class WrongException : AppleException
    {
        public WrongException()
            : base()
        {
        }
    }

    public class NoReadyException : AppleException
    {
        public NoReadyException()
            : base()
        {
        }
    }

    public class SSLErrorException : AppleException
    {
        public SSLErrorException()
            : base()
        {
        }
    }

    /// <summary>
    /// Non-seekable stream over a Service. Whether it reads, writes or both is fixed at
    /// construction and cannot change afterwards.
    /// </summary>
    public class ServiceStream : System.IO.Stream
    {
        private Service service = null;
        /// <summary>
        /// Both flags start false and are set only by InitNetworkStream, so CanRead and CanWrite
        /// report the access chosen at construction.
        /// </summary>
        private bool readable, writeable;

        public ServiceStream(Service service, System.IO.FileAccess fileAccess)
            : base()
        {
            // Checked here because InitNetworkStream reads service.Connected right away and would
            // otherwise fail with a NullReferenceException.
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }

            InitNetworkStream(service, fileAccess);
            this.service = service;
        }

        /// <summary>
        /// Throws IOException before touching any field if the Service is not connected or is not a
        /// stream socket. FileAccess.Read makes the stream read-only, Write makes it write-only,
        /// and any other value (ReadWrite) enables both directions.
        /// </summary>
        internal void InitNetworkStream(Service service, System.IO.FileAccess access)
        {
            if (!service.Connected)
            {
                throw new System.IO.IOException("net_notconnected");
            }
            if (service.SocketType != System.Net.Sockets.SocketType.Stream)
            {
                throw new System.IO.IOException("net_notstream");
            }
            this.service = service;
            switch (access)
            {
                case System.IO.FileAccess.Read:
                    readable = true;
                    break;
                case System.IO.FileAccess.Write:
                    writeable = true;
                    break;
                default:
                    readable = true;
                    writeable = true;
                    break;
            }
        }

        public override int Read(byte[] buffer, int offset, int size)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // An offset equal to buffer.Length is allowed, but then size must be 0. With a 10-byte
            // buffer and offset 4, size may be anything from 0 to 6.
            if ((offset < 0) || (offset > buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if ((size < 0) || (size > (buffer.Length - offset)))
            {
                throw new ArgumentOutOfRangeException("size");
            }
            if (!CanRead)
            {
                throw new InvalidOperationException("net_writeonlystream");
            }
            // Copies the field to a local, so the null check and the Receive call see the same
            // reference.
            Service socket = service;
            if (socket == null)
            {
                throw new System.IO.IOException("net_io_readfailure" + " " + "net_io_connectionclosed");
            }
            int length;
            // Any exception from Receive becomes an IOException with a fixed message, and the
            // original exception is not attached as an inner exception. The count Receive returns
            // is passed through unchanged.
            try
            {
                length = socket.Receive(buffer, offset, size);
            }
            catch
            {
                throw new System.IO.IOException("net_io_readfailure");
            }
            return length;
        }

        public override void Write(byte[] buffer, int offset, int size)
        {
            if (buffer == null)
            {
                throw new ArgumentNullException("buffer");
            }
            // Uses the same range rules as Read: offset may reach buffer.Length only when size is
            // 0.
            if ((offset < 0) || (offset > buffer.Length))
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if ((size < 0) || (size > (buffer.Length - offset)))
            {
                throw new ArgumentOutOfRangeException("size");
            }
            if (!CanWrite)
            {
                throw new InvalidOperationException("net_readonlystream");
            }
            Service socket = service;
            if (socket == null)
            {
                throw new System.IO.IOException("net_io_writefailure" + " " + "net_io_connectionclosed");
            }
            // Send failures are rethrown as IOException with a fixed message. Nothing from Send is
            // returned to the caller.
            try
            {
                socket.Send(buffer, offset, size);
            }
            catch
            {
                throw new System.IO.IOException("net_io_writefailure");
            }
        }

        /// <summary>
        /// Seek, SetLength, Length and Position all throw NotSupportedException, which matches
        /// CanSeek returning false.
        /// </summary>
        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new NotSupportedException("net_noseek");
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException("net_noseek");
        }

        /// <summary>
        /// Only defers to Stream.Close; nothing in this class closes or releases the Service.
        /// </summary>
        public override void Close()
        {
            base.Close();
        }

        public override bool CanRead
        {
            get
            {
                return readable;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return false;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return writeable;
            }
        }

        /// <summary>
        /// Nothing to do: Write hands its bytes straight to Send, and this class keeps no buffer.
        /// </summary>
        public override void Flush()
        {
        }

        public override long Length
        {
            get
            {
                throw new NotSupportedException("net_noseek");
            }
        }

        public override long Position
        {
            get
            {
                throw new NotSupportedException("net_noseek");
            }
            set
            {
                throw new NotSupportedException("net_noseek");
            }
        }

    }

    /// <summary>
    /// Derives from System.Exception directly, not from AppleException, so a catch of
    /// AppleException will not catch it.
    /// </summary>
    public class MobileSyncException : System.Exception
    {
        public MobileSyncException(MobileSyncError error, string errorText)
            : base()
        { 
        }
    }

    /// <summary>
    /// Container control that holds the repair sub-pages in pcRepair and switches between them on
    /// behalf of callers of IDevicePageNavigate.
    /// </summary>
    public class DevicePage : GUserControl,IDevicePageNavigate, IPage
    {
        /// <summary>
        /// Only the unknown-device, select and connect pages are created in CreatePage. Every other
        /// page field stays null until its Show method runs for the first time.
        /// </summary>
        private UnkownDevicePage unkownDevicePage;
        private SelectPage selectPage;
        private DfuModePage dfuModePage;
        private OtherDfuModePage otherDfuModePage;
        private RecoverModePage recoverModePage;
        private OtherRecoverModePage otherRecoverModePage;
        private DfuInfoPage dfuInfoPage;
        private RecoverInfoPage recoverInfoPage;
        private RestoreInfoPage restoreInfoPage;
        private ExitDFUPage exitDFUPage;
        private ConnectPage connectPage;
        private NormalInfoPage normalInfoPage;
        private ReadyPage readyPage;
        private ItunesPage itunesPage;

        /// <summary>
        /// Disposed in Dispose when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private WUL.Ctrls.GWizardControl RepairPages;
        private WUL.Ctrls.GWizardPage WizardPage;
        private WUL.Ctrls.GPageControl pcRepair;
        private WUL.Ctrls.GButton btnBack;

        public DevicePage()
        {
            InitializeComponent();
            
            // Removing before adding makes this instance the registered navigator and replaces any
            // one registered earlier.
            FixiOSDeviceServiceProvider.Instance.RemoveService(typeof(IDevicePageNavigate));
            FixiOSDeviceServiceProvider.Instance.AddService(typeof(IDevicePageNavigate), this);

            // Must run after InitializeComponent, because it adds pages to pcRepair, which
            // InitializeComponent creates.
            CreatePage();
        }

        /// <summary>
        /// Shows the unknown-device page only when no page is active yet. Calling it again leaves
        /// the current page in place.
        /// </summary>
        public void Init()
        {
            if (pcRepair.ActivePage == null)
            {
                ChangeActivePage(unkownDevicePage, null);
            }
        }

        /// <summary>
        /// The three pages created eagerly need no null check before switching.
        /// </summary>
        void IDevicePageNavigate.ShowUnkownPage(object param)
        {
            ChangeActivePage(unkownDevicePage, param);
        }

        void IDevicePageNavigate.ShowSelectPage(object param)
        {
            ChangeActivePage(selectPage , param);
        }

        /// <summary>
        /// The page is created and added to pcRepair only on the first call. Later calls reuse the
        /// same instance, so any state it holds survives between visits.
        /// </summary>
        void IDevicePageNavigate.ShowDfuInfoPage(object param)
        {
            if (dfuInfoPage == null)
            {
                dfuInfoPage = new DfuInfoPage();
                pcRepair.GControls.Add(dfuInfoPage);
            }

            ChangeActivePage(dfuInfoPage , param);
        }

        void IDevicePageNavigate.ShowDfuModePage(object param)
        {
            if (dfuModePage == null)
            {
                dfuModePage = new DfuModePage();
                pcRepair.GControls.Add(dfuModePage);
            }

            ChangeActivePage(dfuModePage , param);
        }

        void IDevicePageNavigate.ShowOtherDfuModePage(object param)
        {
            if (otherDfuModePage == null)
            {
                otherDfuModePage = new OtherDfuModePage();
                pcRepair.GControls.Add(otherDfuModePage);
            }

            ChangeActivePage(otherDfuModePage, param);
        }

        void IDevicePageNavigate.ShowRecoveryModePage(object param)
        {
            if (recoverModePage == null)
            {
                recoverModePage = new RecoverModePage();
                pcRepair.GControls.Add(recoverModePage);
            }

            ChangeActivePage(recoverModePage , param);
        }

        void IDevicePageNavigate.ShowOtherRecoveryModePage(object param)
        {
            if (otherRecoverModePage == null)
            {
                otherRecoverModePage = new OtherRecoverModePage();
                pcRepair.GControls.Add(otherRecoverModePage);
            }

            ChangeActivePage(otherRecoverModePage, param);
        }

        void IDevicePageNavigate.ShowRecoveryInfoPage(object param)
        {
            if (recoverInfoPage == null)
            {
                recoverInfoPage = new RecoverInfoPage();
                pcRepair.GControls.Add(recoverInfoPage);
            }

            ChangeActivePage(recoverInfoPage , param);
        }

        void IDevicePageNavigate.ShowRestoreInfoPage(object param)
        {
            if (restoreInfoPage == null)
            {
                restoreInfoPage = new RestoreInfoPage();
                pcRepair.GControls.Add(restoreInfoPage);
            }

            ChangeActivePage(restoreInfoPage , param);
        }

        void IDevicePageNavigate.ShowExitDfuPage(object param)
        {
            if (exitDFUPage == null)
            {
                exitDFUPage = new ExitDFUPage();
                pcRepair.GControls.Add(exitDFUPage);
            }

            ChangeActivePage(exitDFUPage , param);
        }

        void IDevicePageNavigate.ShowConnectedPage(object param)
        {
            ChangeActivePage(connectPage , param);
        }

        void IDevicePageNavigate.ShowNormalPage(object param)
        {
            if (normalInfoPage == null)
            {
                normalInfoPage = new NormalInfoPage();
                pcRepair.GControls.Add(normalInfoPage);
            }

            ChangeActivePage(normalInfoPage , param);
        }

        void IDevicePageNavigate.ShowReadyPage(object param)
        {
            if (readyPage == null)
            {
                readyPage = new ReadyPage();
                pcRepair.GControls.Add(readyPage);
            }
                 
            ChangeActivePage(readyPage , param);
        }

        void IDevicePageNavigate.ShowiTunesPage(object param)
        {
            if (itunesPage == null)
            {
                itunesPage = new ItunesPage();
                pcRepair.GControls.Add(itunesPage);
            }

            ChangeActivePage(itunesPage, param);
        }

        private void CreatePage()
        {
            unkownDevicePage = new UnkownDevicePage();
            pcRepair.GControls.Add(unkownDevicePage);

            selectPage = new SelectPage();
            pcRepair.GControls.Add(selectPage);

            connectPage = new ConnectPage();
            pcRepair.GControls.Add(connectPage);
        }

        /// <summary>
        /// Runs the leave hook, then the assignment, then the enter hook. A page that is not an
        /// IPage makes the cast null, and the call then throws. That exception, like any hook
        /// exception, is written to Trace and not rethrown, so the switch still happens.
        /// </summary>
        private void ChangeActivePage(GControl activePage , object param)
        {
            // Captured before the switch so that OnPageEnter receives the page being left. On the
            // first call from Init this is null.
            var prevPage = pcRepair.ActivePage;
            if (pcRepair.ActivePage != null)
            {
                try
                {
                    (pcRepair.ActivePage as IPage).OnPageLeave();
                    Trace.WriteLine("Leave Page:  Repair_" + pcRepair.ActivePage.Name);
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLine(ex.Message, "OnPageLeave:Repair_");
                    Trace.WriteLine(pcRepair.ActivePage.ToString(), "OnPageLeave:Repair_");
                }
            }
            // Set even if the leave hook threw, so a failing page cannot block navigation.
            pcRepair.ActivePage = activePage;
            // Passing a null page clears the active page, and no enter hook runs.
            if (pcRepair.ActivePage != null)
            {
                try
                {
                    (pcRepair.ActivePage as IPage).OnPageEnter(prevPage, param);
                    Trace.WriteLine("Enter Page: Repair_" + activePage.Name);
                }
                catch (System.Exception ex)
                {
                    Trace.WriteLine(ex.Message, "OnPageEnter:Repair_");
                    Trace.WriteLine(pcRepair.ActivePage.ToString(), "OnPageEnter:Repair_");
                }
            }
        }

        /// <summary>
        /// DevicePage's own IPage hooks do nothing. Its sub-page switching is driven only through
        /// IDevicePageNavigate and Init.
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

        /// <summary>
        /// Disposes the designer container when disposing is true, then lets the base class release
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.RepairPages = new WUL.Ctrls.GWizardControl();
            this.WizardPage = new WUL.Ctrls.GWizardPage();
            this.pcRepair = new WUL.Ctrls.GPageControl();
            this.btnBack = new WUL.Ctrls.GButton();
            ((System.ComponentModel.ISupportInitialize)(this.RepairPages)).BeginInit();
            this.RepairPages.SuspendLayout();
            this.WizardPage.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pcRepair)).BeginInit();
            this.SuspendLayout();
            // 
            // RepairPages
            // 
            this.RepairPages.ActivePage = this.WizardPage;
            this.RepairPages.Location = new System.Drawing.Point(0, 0);
            this.RepairPages.Name = "RepairPages";
            this.RepairPages.Pages.Add(this.WizardPage);
            this.RepairPages.Size = new System.Drawing.Size(1130, 625);
            this.RepairPages.TabStop = true;
            // 
            // WizardPage
            // 
            this.WizardPage.GControls.Add(this.pcRepair);
            this.WizardPage.Location = new System.Drawing.Point(0, 0);
            this.WizardPage.Name = "WizardPage";
            this.WizardPage.Size = new System.Drawing.Size(1130, 625);
            this.WizardPage.TabStop = false;
            // 
            // pcRepair
            // 
            this.pcRepair.BackColor = System.Drawing.Color.Transparent;
            this.pcRepair.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcRepair.Location = new System.Drawing.Point(0, 0);
            this.pcRepair.Name = "pcRepair";
            this.pcRepair.Size = new System.Drawing.Size(1130, 625);
            this.pcRepair.TabIndex = 2;
            this.pcRepair.TabStop = false;
            // 
            // btnBack
            // 
            this.btnBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnBack.BackgroundSkin = "BackButton";
            this.btnBack.Font = new System.Drawing.Font("Open Sans", 11.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnBack.ForeColor = System.Drawing.Color.White;
            this.btnBack.Location = new System.Drawing.Point(13, 581);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new System.Drawing.Size(32, 32);
            this.btnBack.TabIndex = 12;
            this.btnBack.Visible = false;
            // 
            // DevicePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.GControls.Add(this.RepairPages);
            this.GControls.Add(this.btnBack);
            this.Name = "RepairPage";
            this.Size = new System.Drawing.Size(1130, 625);
            ((System.ComponentModel.ISupportInitialize)(this.RepairPages)).EndInit();
            this.RepairPages.ResumeLayout(false);
            this.WizardPage.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pcRepair)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
