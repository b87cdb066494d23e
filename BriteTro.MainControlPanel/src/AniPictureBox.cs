using System.Drawing;
using System.Windows.Forms;

namespace BriteTro.MainControlPanel
{
    /// <summary>
    /// The "loading" animation shown over the live panel until the first cameras are played: a turning arc,
    /// drawn on a timer until Stop.
    /// </summary>
    public class AniPictureBox : PictureBox
    {
        private Timer tAnimate = new Timer { Interval = 100 };
        private int iAngle;

        public AniPictureBox()
        {
            Size = new Size(64, 64);
            BackColor = Color.Transparent;
            tAnimate.Tick += delegate { iAngle = (iAngle + 30) % 360; Invalidate(); };
            tAnimate.Start();
        }

        public void Stop()
        {
            tAnimate.Stop();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            using (Pen pen = new Pen(Color.White, 6))
                pe.Graphics.DrawArc(pen, 8, 8, Width - 16, Height - 16, iAngle, 270);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                tAnimate.Dispose();
            base.Dispose(disposing);
        }
    }
}
