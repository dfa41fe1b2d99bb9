/*
 * Checks the VideoCapture tool, whose Main takes a video path and a JPEG path, against videos that
 * ffmpeg generates from lavfi test sources. The tests cover trimming the black padding from a
 * frame, the memory used by repeated window captures, and the cases where no JPEG should be
 * written.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Xunit;

public class VideoCaptureTests
{
	static string TempFile(string ext)
	{
		return Path.Combine(Path.GetTempPath(), "vc-" + Guid.NewGuid().ToString("N") + ext);
	}

	// ffmpeg 的 lavfi 测试源做一段视频（无损，四周边缘不会渗色）
	static string MakeVideo(string lavfi)
	{
		string video = TempFile(".mp4");
		// -qp 0 with yuv444p stores each pixel's colour at full resolution, so the padding stays
		// exactly black.
		var psi = new ProcessStartInfo("ffmpeg", "-v error -y -f lavfi -i " + lavfi + " -c:v libx264 -qp 0 -pix_fmt yuv444p " + video);
		psi.UseShellExecute = false;
		using (Process p = Process.Start(psi))
			p.WaitForExit();
		Assert.True(File.Exists(video));
		return video;
	}

	[Fact]
	public void PaddedVideoBecomesTrimmedJpeg()
	{
		// 200x120 的画面补黑到 400x300，位于 (100,60)；抓图是预览的上面 240 行
		string video = MakeVideo("testsrc=size=200x120:duration=1 -vf pad=400:300:100:60:color=black");
		string jpeg = TempFile(".jpg");
		VideoCapture.Program.Main(new[] { video, jpeg });
		// The expected size is one pixel short of the 200x120 picture in each direction.
		using (var img = Image.FromFile(jpeg))
			Assert.Equal(new Size(199, 119), img.Size);
		File.Delete(video);
		File.Delete(jpeg);
	}

	[Fact]
	public void CaptureFreesItsWindowBitmap()
	{
		// 2000x1500 的预览每抓一次约 11 MB；不释放时 20 次就多出两百多 MB
		var host = new VideoCapture.PreviewHandlerHost { Width = 2000, Height = 1500 };
		host.Open("");
		var form = new VideoCapture.frmCapture();
		long before = Process.GetCurrentProcess().WorkingSet64;
		for (int i = 0; i < 20; i++)
			form.PrtWindow(host.Handle).Dispose();
		// 100 << 20 is 104,857,600 bytes, well under the growth that 20 unreleased captures would
		// cause.
		Assert.True(Process.GetCurrentProcess().WorkingSet64 - before < 100 << 20);
		host.Dispose();
		form.Dispose();
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void EmptyInputOrBlackVideoClosesWithoutFile(bool blackVideo)
	{
		// An empty path and an all-black video both must end without creating the JPEG.
		string video = blackVideo ? MakeVideo("color=black:size=400x300:duration=1") : "";
		string jpeg = TempFile(".jpg");
		VideoCapture.Program.Main(new[] { video, jpeg });
		Assert.False(File.Exists(jpeg));
	}
}
