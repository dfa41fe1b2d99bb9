/*
 * Turns a video file into a JPEG thumbnail without showing anything on screen. The form takes an
 * input path and an output path. On load it moves itself off screen and places a 400 by 300
 * preview host at its top left corner. It closes at once if the input path is empty or the host
 * cannot be built. Once the form is shown, the host opens the video and a 500 ms timer starts, and
 * each tick clicks Capture. The click copies the host window into a bitmap, trims its near-black
 * margins, saves the rest to the output path and closes the form.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace VideoCapture
{
	public class frmCapture :Form
	{
		#region 抓取窗口代码
		[DllImport("User32.dll")]
		static extern IntPtr GetWindowDC(IntPtr hwnd);
		
		[DllImport("User32.dll")]
		static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);
		
		[DllImport("user32.dll")]
		static extern int GetWindowRect(IntPtr hwnd, out Rect lpRect);
		
		/// <summary>
		/// Fields follow the Win32 RECT order, which Sequential layout keeps so GetWindowRect can
		/// fill the struct directly.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public struct Rect
		{
			public int Left;
			
			public int Top;
			
			public int Right;
			
			public int Bottom;
		}
		
		[DllImport("gdi32.dll")]
		static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);
		
		[DllImport("gdi32.dll")]
		static extern IntPtr CreateCompatibleDC(IntPtr hdc);
		
		[DllImport("gdi32.dll")]
		static extern IntPtr SelectObject(IntPtr hdc, IntPtr hbitmap);
		
		[DllImport("gdi32.dll")]
		static extern IntPtr DeleteDC(IntPtr hDc);
		
		[DllImport("gdi32.dll")]
		static extern bool DeleteObject(IntPtr hObject);
		
		[DllImport("user32.dll")]
		static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, UInt32 nFlags);
		
		[DllImport("gdi32.dll")]
		static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);
		
		#endregion
		
		private System.ComponentModel.IContainer components;
		private Button btnCapture;
		private Timer tmCapture;
		
		/// <summary>
		/// Counts timer ticks that pressed Capture; the two-path constructor sets it to zero.
		/// </summary>
		private int calTimes;
		
		private PreviewHandlerHost previewHandlerHost;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnCapture = new System.Windows.Forms.Button();
			this.tmCapture = new System.Windows.Forms.Timer(this.components);
			this.SuspendLayout();
			// 
			// btnCapture
			// 
			this.btnCapture.Location = new System.Drawing.Point(634, 430);
			this.btnCapture.Name = "btnCapture";
			this.btnCapture.Size = new System.Drawing.Size(75, 23);
			this.btnCapture.TabIndex = 1;
			this.btnCapture.Text = "Capture";
			this.btnCapture.UseVisualStyleBackColor = true;
			this.btnCapture.Click += new System.EventHandler(this.btnCapture_Click);
			// 
			// tmCapture
			// 
			this.tmCapture.Interval = 500;
			this.tmCapture.Tick += new System.EventHandler(this.tmCapture_Tick);
			// 
			// frmCapture
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(721, 465);
			this.Controls.Add(this.btnCapture);
			this.Name = "frmCapture";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Capture";
			this.Load += new System.EventHandler(this.FrmCapture_Load);
			this.Shown += new System.EventHandler(this.frmCapture_Shown);
			this.ResumeLayout(false);
		}
		
		string CurVideosInputPath = string.Empty;		
		string CurVideosOutputPath = string.Empty;
		
		public frmCapture()
		{
			InitializeComponent();
		}
		
		public frmCapture(string videosInputPath, string videosOutputPath)
		{
			InitializeComponent();
			CurVideosInputPath = videosInputPath;
			CurVideosOutputPath = videosOutputPath;
			calTimes = 0;
		}
		
		void FrmCapture_Load(object sender, EventArgs e)
		{
			//Move the form out of the screen.
			this.Left = -1000000;
			this.Top = -100000;
			//Preview - Set up the preview handler
			if (!String.IsNullOrEmpty(CurVideosInputPath)) {
				try {
					previewHandlerHost = new PreviewHandlerHost();
					previewHandlerHost.Parent = this;
					previewHandlerHost.Left = 0;
					previewHandlerHost.Top = 0;
					previewHandlerHost.Width = 400;
					previewHandlerHost.Height = 300;
					previewHandlerHost.Refresh();
				}
				catch {
					this.Close();
				}
			} else {
				this.Close();
			}
		}
		
		void tmCapture_Tick(object sender, EventArgs e)
		{
			if (!String.IsNullOrEmpty(CurVideosInputPath)) {
				this.btnCapture.PerformClick();
				calTimes++;
			}
			if(calTimes == 6)
				this.Close();
		}
		
		public Bitmap PrtWindow(IntPtr hWnd)
		{
			IntPtr hdcSrc = GetWindowDC(hWnd);
			Rect windowRect;
			GetWindowRect(hWnd, out windowRect);
			
			// The bitmap has the full window width but is 60 pixels shorter than the window, so
			// the bottom 60 rows PrintWindow draws fall outside it; a 400 x 300 window gives a 400
			// x 240 bitmap.
			IntPtr hBmp = CreateCompatibleBitmap(hdcSrc, windowRect.Right - windowRect.Left, windowRect.Bottom - windowRect.Top-60);
			IntPtr hdcMem = CreateCompatibleDC(hdcSrc);
			SelectObject(hdcMem, hBmp);
			// Flag 0 has the window draw itself, non-client area included, into the memory DC that
			// holds hBmp.
			PrintWindow(hWnd, hdcMem, 0);
			Bitmap b = Bitmap.FromHbitmap(hBmp);
			ReleaseDC(hWnd, hdcSrc);
			DeleteDC(hdcMem);
			DeleteObject(hBmp);
			return b;
		}
		
		void btnCapture_Click(object sender, EventArgs e)
		{
			// Repaints the form so the preview is drawn before it is copied.
			this.Refresh();
			Bitmap img = PrtWindow(previewHandlerHost.Handle);
			Point sP = FindStartPoint(img);   //搜索开始点
			Point eP = FindEndPoint(img);     //搜索结束点
			// sP (20, 10) and eP (379, 289) give a 359 x 279 crop copied from (20, 10).
			int newWidth = eP.X - sP.X;
			int newHeight = eP.Y - sP.Y;
			// Both scans leave a coordinate at 0 when every column or row they test is dark, so an
			// all-black frame closes the form without writing a file.
			if (newWidth == 0 || newHeight == 0) {
				img.Dispose();
				this.Close();
				return;
			} else {
				using (img)
				using (Bitmap myNewImage = new Bitmap(newWidth, newHeight))
				using (Graphics g = Graphics.FromImage(myNewImage)) {
					g.DrawImage(img, new Rectangle(0, 0, newWidth, newHeight), new Rectangle(sP.X, sP.Y, newWidth, newHeight), GraphicsUnit.Pixel);
					myNewImage.Save(CurVideosOutputPath, System.Drawing.Imaging.ImageFormat.Jpeg);
				}
				this.Close();
			}
		}
		
		Point FindStartPoint(Bitmap MyImage)
		{
			Point sp = new Point(0, 0);
			// A pixel counts as border only when each of R, G and B is at most 10.
			Color g_Color = Color.FromArgb(10, 10, 10);
			int width = MyImage.Width;
			int height = MyImage.Height;
			// Walks columns left to right and stops at the first one holding any brighter pixel;
			// rows are then scanned top to bottom the same way.
			for (int i = 0; i < width; i++) {
				int a = 0;
				for (int j = 0; j < height; j++) {
					Color mc = MyImage.GetPixel(i, j);
					if (CheckColor(mc, g_Color))
						a++;
				}
				if (a != height) {
					sp.X = i;
					break;
				}
			}
			for (int i = 0; i < height; i++) {
				int a = 0;
				for (int j = 0; j < width; j++) {
					Color mc = MyImage.GetPixel(j, i);
					if (CheckColor(mc, g_Color))
						a++;
				}
				if (a != width) {
					sp.Y = i;
					break;
				}
			}
			return sp;
		}
		
		Point FindEndPoint(Bitmap MyImage)
		{
			Point ep = new Point(0, 0);
			Color g_Color = Color.FromArgb(10, 10, 10);
			int width = MyImage.Width;
			int height = MyImage.Height;
			// Mirrors FindStartPoint from the right and bottom edges; index 0 is never tested.
			for (int i = width - 1; i > 0; i--) {
				int c = 0;
				for (int j = 0; j < height; j++) {
					Color mc = MyImage.GetPixel(i, j);
					if (CheckColor(mc, g_Color))
						c++;
				}
				if (c != height) {
					ep.X = i;
					break;
				}
			}
			
			for (int i = height - 1; i > 0; i--) {
				int c = 0;
				for (int j = 0; j < width; j++) {
					Color mc = MyImage.GetPixel(j, i);
					if (CheckColor(mc, g_Color))
						c++;
				}
				if (c != width) {
					ep.Y = i;
					break;
				}
			}
			return ep;
		}
		
		bool CheckColor(Color cl1, Color cl2)
		{
			// Each channel is compared on its own, so (8, 5, 10) counts as dark while (11, 0, 0)
			// does not; alpha is ignored.
			if (cl1.R <= cl2.R && cl1.B <= cl2.B && cl1.G <= cl2.G) {
				return true;
			}
			return false;
		}
		
		void frmCapture_Shown(object sender, EventArgs e)
		{
			// The video opens only once the form is shown, and the timer starts afterwards, so the
			// first capture comes about 500 ms later.
			// Mono 在 Load 里 Close 之后仍会触发 Shown（Windows 不会），那时没有预览控件。
			if (previewHandlerHost == null)
				return;
			previewHandlerHost.Open(CurVideosInputPath);
			this.tmCapture.Enabled = true;	
			this.Refresh();
		}
	}
}
