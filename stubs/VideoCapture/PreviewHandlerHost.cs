/*
 * Stand-in for the Windows shell's preview handler host (the control that hosts a video's shell
 * preview). It decodes the video's first frame with ffmpeg, draws it fitted to the control on black,
 * and hands the drawn pixels to libwincapture (the stand-in for the Win32 capture calls), keyed by
 * the control's window handle, so that PrintWindow on this window yields them.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace VideoCapture
{
	public class PreviewHandlerHost : Control
	{
		[DllImport("wincapture")]
		static extern void SetWindowFrame(IntPtr hwnd, IntPtr scan0, int width, int height, int stride);
		
		Bitmap frame;
		
		public void Open(string path)
		{
			var psi = new ProcessStartInfo("ffmpeg", "-v error -i \"" + path + "\" -frames:v 1 -f image2pipe -c:v png -");
			psi.UseShellExecute = false;
			psi.RedirectStandardOutput = true;
			var png = new MemoryStream();
			using (Process p = Process.Start(psi)) {
				p.StandardOutput.BaseStream.CopyTo(png);
				p.WaitForExit();
			}
			frame = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
			using (Graphics g = Graphics.FromImage(frame)) {
				g.Clear(Color.Black);
				if (png.Length > 0) {
					using (var v = new Bitmap(png)) {
						// 保持宽高比放进控件，居中
						float s = Math.Min((float)Width / v.Width, (float)Height / v.Height);
						int w = (int)(v.Width * s), h = (int)(v.Height * s);
						g.DrawImage(v, (Width - w) / 2, (Height - h) / 2, w, h);
					}
				}
			}
			BitmapData d = frame.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
			SetWindowFrame(Handle, d.Scan0, d.Width, d.Height, d.Stride);
			frame.UnlockBits(d);
			Invalidate();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			if (frame != null)
				e.Graphics.DrawImageUnscaled(frame, 0, 0);
			else
				e.Graphics.Clear(Color.Black);
		}
	}
}
