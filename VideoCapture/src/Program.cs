/*
 * Runs the capture form on the first two arguments; with fewer, indexing args throws.
 */
using System;
using System.Windows.Forms;

namespace VideoCapture
{
	public static class Program
	{
		/// <summary>
		/// VideoCapture.exe 输入视频路径 输出JPEG路径
		/// </summary>
		[STAThread]
		public static void Main(string[] args)
		{
			Application.Run(new frmCapture(args[0], args[1]));
		}
	}
}
