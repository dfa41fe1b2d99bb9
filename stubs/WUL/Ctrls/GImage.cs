// 替身：外部界面库 WUL.Ctrls 的图片控件。皮肤图不画；ImageLocation 指向的图片（可为动画 GIF）居中显示。
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace WUL.Ctrls
{
    public class GImage : GControl
    {
        private string imageLocation;
        private Image image;
        private bool animated;
        private bool animating;

        public string SkinName { get; set; }

        /// <summary>
        /// ImageLocation 没有图片时显示的图
        /// </summary>
        public Image InitialImage { get; set; }

        public string ImageLocation
        {
            get { return imageLocation; }
            set
            {
                StopAnimate();
                if (image != null)
                    image.Dispose();
                image = null;
                imageLocation = value;
                try
                {
                    if (!string.IsNullOrEmpty(value) && File.Exists(value))
                        image = Image.FromStream(new MemoryStream(File.ReadAllBytes(value)));
                }
                catch (Exception ex)
                {
                    // 和 PictureBox 一样：读不出的图片不显示
                    System.Diagnostics.Trace.WriteLine(ex.Message, "GImage.ImageLocation");
                }
                if (animated)
                    StartAnimate();
                Invalidate();
            }
        }

        /// <summary>
        /// 动画 GIF 是否播放
        /// </summary>
        public bool Animated
        {
            get { return animated; }
            set
            {
                animated = value;
                if (value)
                    StartAnimate();
                else
                    StopAnimate();
                Invalidate();
            }
        }

        private void StartAnimate()
        {
            if (!animating && image != null && ImageAnimator.CanAnimate(image))
            {
                ImageAnimator.Animate(image, OnFrameChanged);
                animating = true;
            }
        }

        private void StopAnimate()
        {
            if (animating)
            {
                ImageAnimator.StopAnimate(image, OnFrameChanged);
                animating = false;
            }
        }

        private void OnFrameChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated && !IsDisposed)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(Invalidate));
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Image img = image ?? InitialImage;
            if (img == null)
                return;
            if (animating)
                ImageAnimator.UpdateFrames(img);
            // 居中，放不下时等比缩小
            float scale = Math.Min(1f, Math.Min((float)Width / img.Width, (float)Height / img.Height));
            int w = (int)(img.Width * scale);
            int h = (int)(img.Height * scale);
            e.Graphics.DrawImage(img, (Width - w) / 2, (Height - h) / 2, w, h);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                StopAnimate();
                if (image != null)
                    image.Dispose();
                image = null;
            }
            base.Dispose(disposing);
        }
    }
}
