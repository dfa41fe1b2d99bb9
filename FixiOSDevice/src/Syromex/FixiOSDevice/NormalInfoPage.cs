/*
 * Shows the details of a device connected in normal mode and lets the user copy its serial, open
 * an online coverage query or move on to a selection page. The constructor fills the caption
 * labels with localized text, and OnPageEnter fills the value labels from the device it is passed.
 * The manufacture date comes from the fourth and fifth characters of the serial. OnPageEnter
 * subscribes to the device manager's Connect event and OnPageLeave unsubscribes. While subscribed,
 * a disconnect of the device on screen sends navigation to the unknown page.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using WUL.Ctrls;
using WUL.Localization;
using WsAppFoundation.Configuration;

namespace Syromex.FixiOSDevice
{
    /// <summary>
    /// A page of the device flow that is driven through IPage; the value labels stay at their
    /// designer text until OnPageEnter runs with a device.
    /// </summary>
    public class NormalInfoPage : GUserControl, IPage
    {
        private GLabel lblUnConnect;

        private GButton BtnTurnto;
        private GPanel gPanel3;
        private GImage gImage1;
        private GPanel gPanel2;
        private GLabel lbliOSVersion;
        private GLabel lblDeviceName;
        private GLabel lblBasebandVersion;
        private GLabel lblSerial;
        private GLinkLabel lblQuery;
        private GLabel lblJiabreak;
        private GLabel lblDate;
        private GLabel lblReginfo;
        private GLabel lblWarranty;
        private GLabel lblDeviceNameValue;
        private GLabel lbliOSVersionValue;
        private GLabel lblBasebandVersionValue;
        private GLabel lblJiabreakValue;
        private GLabel lblReginfoValue;
        private GLabel lblDateValue;
        private GLabel lblSerialValue;
        private GButton btnCopy;

        /// <summary>
        /// Assigned only in OnPageEnter; OnDeviceConnected, the next button and the date and serial
        /// values all read it.
        /// </summary>
        private IOSDevice currentDevice;

        public NormalInfoPage()
        {
            // Must run first, because it creates the labels whose Text is replaced with localized
            // strings below.
            this.InitializeComponent();

            this.lblDeviceName.Text = ML.GetText("INF_Repair_DeviceModel");
            this.lbliOSVersion.Text = ML.GetText("INF_Repair_SystemVersion");
            this.lblBasebandVersion.Text = ML.GetText("INF_Repair_Baseband");
            this.lblJiabreak.Text = ML.GetText("INF_Repair_Jailbreak");
            this.lblReginfo.Text = ML.GetText("INF_Repair_Sales");
            this.lblDate.Text = ML.GetText("INF_Repair_DateProduction");
            this.lblSerial.Text = ML.GetText("INF_Repair_SerialNumber");
            this.lblWarranty.Text = ML.GetText("INF_Repair_Warranty");
            this.lblQuery.Text = ML.GetText("INF_Repair_Online");
            this.BtnTurnto.Text = ML.GetText("INF_Repair_Next");
            this.btnCopy.Text = ML.GetText("INF_Copy");
        }

        // 获取适当长度的显示文本
        private String StringDisplayText(String strText, Font ft, Int32 MaxWidth, out Boolean isEllipsis, Boolean bMidOut = true)
        {
            // Text that already fits in MaxWidth is returned as is. Otherwise a head of the text
            // grows one character per pass, with "..." and, when bMidOut is set, a tail that also
            // grows, until the measured width reaches MaxWidth; then one head character is
            // dropped.
            Size size = TextRenderer.MeasureText(strText, ft, new Size(0, 0), TextFormatFlags.NoPadding);
            if (size.Width <= MaxWidth)
            {
                isEllipsis = false;
                return strText;
            }
            else
            {
                isEllipsis = true;
                int iLength = strText.Length;
                int iBegin = 1;
                int iEnd = 0;
                string strEllipsis = "...";
                string strResult = "";
                Size sizeResult;
                // The loop test measures the candidate that already includes the newly added tail
                // character, so head and tail grow in step.
                while (TextRenderer.MeasureText(strResult, ft, new Size(0, 0), TextFormatFlags.NoPadding).Width < MaxWidth)
                {
                    iBegin++;
                    strResult = strText.Substring(0, iBegin) + strEllipsis + strText.Substring(iLength - iEnd, iEnd);
                    sizeResult = TextRenderer.MeasureText(strResult, ft, new Size(0, 0), TextFormatFlags.NoPadding);
                    // Growing the head alone went too wide; the loop stops with the tail length of
                    // the previous pass.
                    if (sizeResult.Width > MaxWidth)
                    {
                        break;
                    }
                    if (bMidOut)
                    {
                        iEnd++;
                        strResult = strText.Substring(0, iBegin) + strEllipsis + strText.Substring(iLength - iEnd, iEnd);
                    }
                }

                // Dropping one head character falls back below the last candidate that failed to
                // fit. For example, if "abcd...yz" is too wide, "abc...yz" is returned.
                strResult = strText.Substring(0, iBegin - 1) + strEllipsis + strText.Substring(iLength - iEnd, iEnd);

                return strResult;
            }
        }

        // 根据序列号转换到使用时间
		private string GetDateFromSerial(string serial)
		{
			// Builds "year, N week" from the serial; a null or empty serial, or an unknown fourth
			// character, gives "N/A".
			if (string.IsNullOrEmpty(serial))
			{
				return "N/A";
			}
			bool hasdouble = false;
			string year = this.GetYearFromSerial(serial, ref hasdouble);
			if (year == null)
			{
				return "N/A";
			}
			int week = this.GetWeekFromSerial(serial);
			// The second letter of each year pair stands for the later half of that year, so its
			// week number is shifted by 26. For example, fourth character 'd' gives 2010 with
			// hasdouble set, and fifth character '3' then gives week 3 + 26 = 29.
			if (hasdouble)
			{
				week += 26;
			}
			// Only the Spanish and French language ids get their own wording; every other id gets
			// the English form.
			if (ML.ActiveLanguageId == "ESN")
			{
				return string.Format("{0}, {1} semana", year, week);
			}
			if (ML.ActiveLanguageId == "FRA")
			{
				return string.Format("{0}, {1} semaines", year, week);
			}
			return string.Format("{0}, {1} week", year, week);
		}

        // 根据序列号转换到年份
		private string GetYearFromSerial(string serial, ref bool hasdouble)
		{
			// Lowercasing lets uppercase serials match the lowercase table. Substring(3, 1) needs
			// a serial of at least four characters.
			serial = serial.ToLower();
			string yearchar = serial.Substring(3, 1);
			int index = "cdfghjklmnpqrstvwxyz".IndexOf(yearchar);
			if (index < 0)
			{
				return null;
			}
			// Odd table positions, which are the second letter of each pair, set hasdouble.
			hasdouble = ((index + 1) % 2 == 0);
			// Every position the table can give (0 to 19) has a case below, two per year from 2010
			// to 2019, so this start value is always overwritten.
			int year = 2012;
			switch (index)
			{
			case 0:
			case 1:
				year = 2010;
				break;
			case 2:
			case 3:
				year = 2011;
				break;
			case 4:
			case 5:
				year = 2012;
				break;
			case 6:
			case 7:
				year = 2013;
				break;
			case 8:
			case 9:
				year = 2014;
				break;
			case 10:
			case 11:
				year = 2015;
				break;
			case 12:
			case 13:
				year = 2016;
				break;
			case 14:
			case 15:
				year = 2017;
				break;
			case 16:
			case 17:
				year = 2018;
				break;
            case 18:
			case 19:
				year = 2019;
				break;
			}
			return year.ToString();
		}

        // 根据序列号转换到周数
		private int GetWeekFromSerial(string serial)
		{
			// The fifth character's table position plus one gives a week from 1 to 27; a character
			// missing from the table yields 0. For example, 'c' is at position 9, which gives week
			// 10.
			serial = serial.ToLower();
			string weekchar = serial.Substring(4, 1);
			int index = "123456789cdfghjklmnpqrtvwxy".IndexOf(weekchar);
			return index + 1;
		}

        #region IPage 成员

        public void OnPageEnter(object prevPage, object param)
        {
            // A null param returns before subscribing, so the page shows its earlier values and
            // gets no disconnect handling.
            if (param == null)
            {
                return;
            }

            // One handler is added on each entry, and OnPageLeave removes one; delegates that
            // share the same target and method compare equal, so the new instance there matches
            // this one.
            IOSDeviceManager.Instance.Connect += new DeviceConnectEventHandler(this.OnDeviceConnected);

            this.currentDevice = (IOSDevice)param;

            // Usage data is recorded only when the page is already visible at entry.
            if ( this.Visible )
            {
                DCSystemBehavior.DataCollectItem(DCSystemBehavior.SystemBehavior.SystemConnect_Normal, null);
            }

            string userName = this.currentDevice.UserName;
            if (!string.IsNullOrEmpty(userName))
            {
                // 计算显示用字符串
                bool isEllipsis;
                // The user name is shortened to about 100 pixels in the heading's font before it
                // goes into the localized format with the device name.
                string strDisplayText = StringDisplayText(userName, lblUnConnect.Font, 100, out isEllipsis);
                string name = isEllipsis ? strDisplayText : userName;
                this.lblUnConnect.Text = String.Format(ML.GetText("INF_Repair_Normal"), name, this.currentDevice.DeviceName);
            }
            else
            {
                this.lblUnConnect.Text = "Device is connected(Normal Mode)";
            }
            this.lblDeviceNameValue.Text = Global.ReplaceStringValue(this.currentDevice.DeviceName);
            this.lbliOSVersionValue.Text = Global.ReplaceStringValue(this.currentDevice.ProductVersion);
            this.lblBasebandVersionValue.Text = Global.ReplaceStringValue(this.currentDevice.BasebandVersion);
            // The English text is the default and the French text replaces it for FRA; a
            // jailbroken device shows "Jailbreaked" whatever the language.
            string strJailbreak = "No jailbreak";
            if (ML.ActiveLanguageId == "FRA")
            {
                strJailbreak = "Non jailbreaké";
            }
            if (this.currentDevice.Jailbreaked)
            {
                strJailbreak = "Jailbreaked";
            }
            this.lblJiabreakValue.Text = strJailbreak;
            this.lblReginfoValue.Text = Global.ReplaceStringValue(this.currentDevice.RegionInfo);
            this.lblDateValue.Text = this.GetDateFromSerial(this.currentDevice.SerialNumber);
            // The copy button is placed 10 px past the serial label's width, so the label text
            // must be set before the button is moved.
            this.lblSerialValue.Text = Global.ReplaceStringValue(this.currentDevice.SerialNumber);

            // 计算 copy 按钮的位置
            this.btnCopy.Left = this.lblSerialValue.Left + this.lblSerialValue.Width + 10;
        }

        public void OnPageLeave()
        {
            IOSDeviceManager.Instance.Connect -= new DeviceConnectEventHandler(this.OnDeviceConnected);
        }

        public void OnAfterEnter()
        {
        }

        #endregion

        /// <summary>
        /// Only a MuxDisconnect of the device with the same UniqueDeviceID navigates away; every
        /// other connect or disconnect event is ignored.
        /// </summary>
        private void OnDeviceConnected(object sender, DeviceConnectEventArgs e)
        {
            this.SafeInvoke(new MethodInvoker(() =>
            {
                if (e.ConnectionAction == DeviceConnectAction.MuxDisconnect &&
                    e.Device.UniqueDeviceID == this.currentDevice.UniqueDeviceID)
                {
                    IDevicePageNavigate nav = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
                    nav.ShowUnkownPage(null);
                }
            }));
        }

        private void lblQuery_LinkClicked(object sender, GLinkLabelLinkClickedEventArgs e)
        {
            // 打开联机查询网址
            CustomizeUrl.OpenCheckcoverageURL();
        }

        private void lblSerial_Click(object sender, EventArgs e)
        {

        }

        private void BtnTurnto_Click(object sender, EventArgs e)
        {
            // The page records itself as the previous page before the navigation service shows the
            // selection page for the same device.
            Global.PrevUserControl = this;
            IDevicePageNavigate nav = (IDevicePageNavigate)FixiOSDeviceServiceProvider.Instance.GetService(typeof(IDevicePageNavigate));
            nav.ShowSelectPage(this.currentDevice);
        }

        private void lblSerialValue_Click(object sender, EventArgs e)
        {
            try
            {
                // Clipboard errors are caught and written to the trace, so the click does not
                // throw. The copied text is the label text, which is the value after
                // ReplaceStringValue rather than the raw serial.
                Clipboard.Clear();
                Clipboard.SetText(this.lblSerialValue.Text);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("lblSerialValue_Click:" + ex.Message);
            }
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            try
            {
                // Does the same as clicking the serial value label, including its trace prefix.
                Clipboard.Clear();
                Clipboard.SetText(this.lblSerialValue.Text);
            }
            catch (Exception ex)
            {
                Trace.WriteLine("lblSerialValue_Click:" + ex.Message);
            }
        }

        #region 自动生成代码--请勿修改本段代码
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is left null by InitializeComponent, so only the base class cleanup runs
            // unless something assigns it.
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
            this.lblUnConnect = new WUL.Ctrls.GLabel();
            this.BtnTurnto = new WUL.Ctrls.GButton();
            this.gPanel3 = new WUL.Ctrls.GPanel();
            this.gImage1 = new WUL.Ctrls.GImage();
            this.gPanel2 = new WUL.Ctrls.GPanel();
            this.lbliOSVersion = new WUL.Ctrls.GLabel();
            this.lblDeviceName = new WUL.Ctrls.GLabel();
            this.lblBasebandVersion = new WUL.Ctrls.GLabel();
            this.lblSerial = new WUL.Ctrls.GLabel();
            this.lblQuery = new WUL.Ctrls.GLinkLabel();
            this.lblJiabreak = new WUL.Ctrls.GLabel();
            this.lblDate = new WUL.Ctrls.GLabel();
            this.lblReginfo = new WUL.Ctrls.GLabel();
            this.lblWarranty = new WUL.Ctrls.GLabel();
            this.lblDeviceNameValue = new WUL.Ctrls.GLabel();
            this.lbliOSVersionValue = new WUL.Ctrls.GLabel();
            this.lblBasebandVersionValue = new WUL.Ctrls.GLabel();
            this.lblJiabreakValue = new WUL.Ctrls.GLabel();
            this.lblReginfoValue = new WUL.Ctrls.GLabel();
            this.lblDateValue = new WUL.Ctrls.GLabel();
            this.lblSerialValue = new WUL.Ctrls.GLabel();
            this.btnCopy = new WUL.Ctrls.GButton();
            this.gPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).BeginInit();
            this.SuspendLayout();
            // 
            // lblUnConnect
            // 
            this.lblUnConnect.AutoHeight = true;
            this.lblUnConnect.Font = new System.Drawing.Font("Open Sans", 13.5F, System.Drawing.FontStyle.Bold);
            this.lblUnConnect.ForeColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblUnConnect.Location = new System.Drawing.Point(96, 110);
            this.lblUnConnect.Name = "lblUnConnect";
            this.lblUnConnect.Size = new System.Drawing.Size(480, 24);
            this.lblUnConnect.TabIndex = 43;
            this.lblUnConnect.TabStop = true;
            this.lblUnConnect.Text = "Device has connected (Normal Mode)";
            // 
            // BtnTurnto
            // 
            this.BtnTurnto.BackgroundSkin = "WhiteButton";
            this.BtnTurnto.Font = new System.Drawing.Font("Tahoma", 8F);
            this.BtnTurnto.Location = new System.Drawing.Point(100, 466);
            this.BtnTurnto.Name = "BtnTurnto";
            this.BtnTurnto.Size = new System.Drawing.Size(137, 32);
            this.BtnTurnto.TabIndex = 48;
            this.BtnTurnto.Text = "Tutn to DFU";
            this.BtnTurnto.Click += new System.EventHandler(this.BtnTurnto_Click);
            // 
            // gPanel3
            // 
            this.gPanel3.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.gPanel3.GControls.Add(this.gImage1);
            this.gPanel3.Location = new System.Drawing.Point(680, 0);
            this.gPanel3.Name = "gPanel3";
            this.gPanel3.Size = new System.Drawing.Size(450, 625);
            this.gPanel3.TabIndex = 42;
            // 
            // gImage1
            // 
            this.gImage1.Location = new System.Drawing.Point(100, 89);
            this.gImage1.Name = "gImage1";
            this.gImage1.Size = new System.Drawing.Size(250, 535);
            this.gImage1.SkinName = "DfuInfo";
            this.gImage1.TabIndex = 2;
            // 
            // gPanel2
            // 
            this.gPanel2.BackColor = System.Drawing.Color.Transparent;
            this.gPanel2.BackgroundSkin = "ImgeShape";
            this.gPanel2.Location = new System.Drawing.Point(333, 0);
            this.gPanel2.Name = "gPanel2";
            this.gPanel2.Size = new System.Drawing.Size(797, 104);
            this.gPanel2.TabIndex = 45;
            // 
            // lbliOSVersion
            // 
            this.lbliOSVersion.AutoSize = true;
            this.lbliOSVersion.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lbliOSVersion.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lbliOSVersion.Location = new System.Drawing.Point(97, 200);
            this.lbliOSVersion.Name = "lbliOSVersion";
            this.lbliOSVersion.Size = new System.Drawing.Size(146, 16);
            this.lbliOSVersion.TabIndex = 57;
            this.lbliOSVersion.Text = "Device Type: iPhone 4,1";
            // 
            // lblDeviceName
            // 
            this.lblDeviceName.AutoSize = true;
            this.lblDeviceName.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblDeviceName.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblDeviceName.Location = new System.Drawing.Point(97, 165);
            this.lblDeviceName.Name = "lblDeviceName";
            this.lblDeviceName.Size = new System.Drawing.Size(140, 16);
            this.lblDeviceName.TabIndex = 56;
            this.lblDeviceName.Text = "Device Name: iPhone 5";
            // 
            // lblBasebandVersion
            // 
            this.lblBasebandVersion.AutoSize = true;
            this.lblBasebandVersion.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblBasebandVersion.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblBasebandVersion.Location = new System.Drawing.Point(97, 235);
            this.lblBasebandVersion.Name = "lblBasebandVersion";
            this.lblBasebandVersion.Size = new System.Drawing.Size(173, 16);
            this.lblBasebandVersion.TabIndex = 59;
            this.lblBasebandVersion.Text = "ECID: 00000ADDFDFSDSDSD";
            // 
            // lblSerial
            // 
            this.lblSerial.AutoSize = true;
            this.lblSerial.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblSerial.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSerial.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblSerial.Location = new System.Drawing.Point(97, 375);
            this.lblSerial.Name = "lblSerial";
            this.lblSerial.Size = new System.Drawing.Size(173, 16);
            this.lblSerial.TabIndex = 60;
            this.lblSerial.Text = "ECID: 00000ADDFDFSDSDSD";
            this.lblSerial.Click += new System.EventHandler(this.lblSerial_Click);
            // 
            // lblQuery
            // 
            this.lblQuery.ActiveLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblQuery.AutoHeight = true;
            this.lblQuery.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblQuery.LinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblQuery.Location = new System.Drawing.Point(300, 410);
            this.lblQuery.Name = "lblQuery";
            this.lblQuery.Size = new System.Drawing.Size(170, 16);
            this.lblQuery.TabIndex = 61;
            this.lblQuery.TabStop = true;
            this.lblQuery.Text = "Query warranty";
            this.lblQuery.VisitedLinkColor = System.Drawing.Color.FromArgb(0, 162, 234);
            this.lblQuery.LinkClicked += new WUL.Ctrls.GLinkLabelLinkClickedEventHandler(this.lblQuery_LinkClicked);
            // 
            // lblJiabreak
            // 
            this.lblJiabreak.AutoSize = true;
            this.lblJiabreak.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblJiabreak.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblJiabreak.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblJiabreak.Location = new System.Drawing.Point(97, 270);
            this.lblJiabreak.Name = "lblJiabreak";
            this.lblJiabreak.Size = new System.Drawing.Size(173, 16);
            this.lblJiabreak.TabIndex = 64;
            this.lblJiabreak.Text = "ECID: 00000ADDFDFSDSDSD";
            // 
            // lblDate
            // 
            this.lblDate.AutoSize = true;
            this.lblDate.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblDate.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblDate.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblDate.Location = new System.Drawing.Point(97, 340);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(173, 16);
            this.lblDate.TabIndex = 66;
            this.lblDate.Text = "ECID: 00000ADDFDFSDSDSD";
            // 
            // lblReginfo
            // 
            this.lblReginfo.AutoSize = true;
            this.lblReginfo.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblReginfo.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblReginfo.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblReginfo.Location = new System.Drawing.Point(97, 305);
            this.lblReginfo.Name = "lblReginfo";
            this.lblReginfo.Size = new System.Drawing.Size(173, 16);
            this.lblReginfo.TabIndex = 68;
            this.lblReginfo.Text = "ECID: 00000ADDFDFSDSDSD";
            // 
            // lblWarranty
            // 
            this.lblWarranty.AutoSize = true;
            this.lblWarranty.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblWarranty.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblWarranty.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblWarranty.Location = new System.Drawing.Point(97, 410);
            this.lblWarranty.Name = "lblWarranty";
            this.lblWarranty.Size = new System.Drawing.Size(173, 16);
            this.lblWarranty.TabIndex = 69;
            this.lblWarranty.Text = "ECID: 00000ADDFDFSDSDSD";
            // 
            // lblDeviceNameValue
            // 
            this.lblDeviceNameValue.AutoSize = true;
            this.lblDeviceNameValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblDeviceNameValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblDeviceNameValue.Location = new System.Drawing.Point(300, 165);
            this.lblDeviceNameValue.Name = "lblDeviceNameValue";
            this.lblDeviceNameValue.Size = new System.Drawing.Size(29, 16);
            this.lblDeviceNameValue.TabIndex = 70;
            this.lblDeviceNameValue.Text = "N/A";
            // 
            // lbliOSVersionValue
            // 
            this.lbliOSVersionValue.AutoSize = true;
            this.lbliOSVersionValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lbliOSVersionValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lbliOSVersionValue.Location = new System.Drawing.Point(300, 200);
            this.lbliOSVersionValue.Name = "lbliOSVersionValue";
            this.lbliOSVersionValue.Size = new System.Drawing.Size(29, 16);
            this.lbliOSVersionValue.TabIndex = 71;
            this.lbliOSVersionValue.Text = "N/A";
            // 
            // lblBasebandVersionValue
            // 
            this.lblBasebandVersionValue.AutoSize = true;
            this.lblBasebandVersionValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblBasebandVersionValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblBasebandVersionValue.Location = new System.Drawing.Point(300, 235);
            this.lblBasebandVersionValue.Name = "lblBasebandVersionValue";
            this.lblBasebandVersionValue.Size = new System.Drawing.Size(29, 16);
            this.lblBasebandVersionValue.TabIndex = 72;
            this.lblBasebandVersionValue.Text = "N/A";
            // 
            // lblJiabreakValue
            // 
            this.lblJiabreakValue.AutoSize = true;
            this.lblJiabreakValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblJiabreakValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblJiabreakValue.Location = new System.Drawing.Point(300, 270);
            this.lblJiabreakValue.Name = "lblJiabreakValue";
            this.lblJiabreakValue.Size = new System.Drawing.Size(29, 16);
            this.lblJiabreakValue.TabIndex = 73;
            this.lblJiabreakValue.Text = "N/A";
            // 
            // lblReginfoValue
            // 
            this.lblReginfoValue.AutoSize = true;
            this.lblReginfoValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblReginfoValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblReginfoValue.Location = new System.Drawing.Point(300, 305);
            this.lblReginfoValue.Name = "lblReginfoValue";
            this.lblReginfoValue.Size = new System.Drawing.Size(29, 16);
            this.lblReginfoValue.TabIndex = 74;
            this.lblReginfoValue.Text = "N/A";
            // 
            // lblDateValue
            // 
            this.lblDateValue.AutoSize = true;
            this.lblDateValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblDateValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblDateValue.Location = new System.Drawing.Point(300, 340);
            this.lblDateValue.Name = "lblDateValue";
            this.lblDateValue.Size = new System.Drawing.Size(29, 16);
            this.lblDateValue.TabIndex = 75;
            this.lblDateValue.Text = "N/A";
            // 
            // lblSerialValue
            // 
            this.lblSerialValue.AutoSize = true;
            this.lblSerialValue.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.lblSerialValue.ForeColor = System.Drawing.Color.FromArgb(102, 102, 102);
            this.lblSerialValue.Location = new System.Drawing.Point(300, 375);
            this.lblSerialValue.Name = "lblSerialValue";
            this.lblSerialValue.Size = new System.Drawing.Size(29, 16);
            this.lblSerialValue.TabIndex = 76;
            this.lblSerialValue.Text = "N/A";
            this.lblSerialValue.Click += new System.EventHandler(this.lblSerialValue_Click);
            // 
            // btnCopy
            // 
            this.btnCopy.BackgroundSkin = "WhiteSmallButton";
            this.btnCopy.Font = new System.Drawing.Font("Tahoma", 9.5F);
            this.btnCopy.Location = new System.Drawing.Point(457, 373);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(80, 20);
            this.btnCopy.TabIndex = 77;
            this.btnCopy.Text = "Copy";
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // NormalInfoPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.White;
            this.Font = new System.Drawing.Font("Tahoma", 9F);
            this.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.GControls.Add(this.gPanel2);
            this.GControls.Add(this.gPanel3);
            this.GControls.Add(this.BtnTurnto);
            this.GControls.Add(this.lblUnConnect);
            this.GControls.Add(this.lblQuery);
            this.GControls.Add(this.lblSerial);
            this.GControls.Add(this.lblBasebandVersion);
            this.GControls.Add(this.lblDeviceName);
            this.GControls.Add(this.lbliOSVersion);
            this.GControls.Add(this.lblJiabreak);
            this.GControls.Add(this.lblDate);
            this.GControls.Add(this.lblReginfo);
            this.GControls.Add(this.lblWarranty);
            this.GControls.Add(this.lblDeviceNameValue);
            this.GControls.Add(this.lbliOSVersionValue);
            this.GControls.Add(this.lblBasebandVersionValue);
            this.GControls.Add(this.lblJiabreakValue);
            this.GControls.Add(this.lblReginfoValue);
            this.GControls.Add(this.lblDateValue);
            this.GControls.Add(this.lblSerialValue);
            this.GControls.Add(this.btnCopy);
            this.Name = "NormalInfoPage";
            this.Size = new System.Drawing.Size(1130, 625);
            this.gPanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gImage1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
