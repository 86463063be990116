/*
 * Wraps a picture box inside an auto-scrolling panel to give a zoomable, draggable image view.
 * Zooming resizes the picture box, which stretches its image to fit, and the panel's scroll
 * position pans it. A mouse-down records the grab point, and moving with the left button held
 * scrolls. Modify turns scrolling, wheel zoom, dragging and focus-on-enter on or off together. The
 * control disposes its displayed image when that image is replaced and when the control itself is
 * disposed.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;

namespace PictureBoxCtrl
{
    public class PictureBox : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.PictureBox PicBox;
        private System.Windows.Forms.Panel OuterPanel;
        /// <summary>
        /// Grab point in picture box coordinates, from the last mouse-down while Modify is on.
        /// </summary>
        private Point clickPosn;
        /// <summary>
        /// Running scroll offset, in the positive form that AutoScrollPosition accepts.
        /// </summary>
        private Point scrollPosn;

        private void InitializeComponent()
        {
            this.PicBox = new System.Windows.Forms.PictureBox();
            this.OuterPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.PicBox)).BeginInit();
            this.OuterPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // PicBox
            // 
            this.PicBox.Location = new System.Drawing.Point(32, 24);
            this.PicBox.Name = "PicBox";
            this.PicBox.Size = new System.Drawing.Size(138, 140);
            this.PicBox.TabIndex = 3;
            this.PicBox.TabStop = false;
            // 
            // OuterPanel
            // 
            this.OuterPanel.Controls.Add(this.PicBox);
            this.OuterPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OuterPanel.Location = new System.Drawing.Point(0, 0);
            this.OuterPanel.Name = "OuterPanel";
            this.OuterPanel.Size = new System.Drawing.Size(210, 190);
            this.OuterPanel.TabIndex = 4;
            // 
            // PictureBox
            // 
            this.Controls.Add(this.OuterPanel);
            this.Name = "PictureBox";
            this.Size = new System.Drawing.Size(210, 190);
            ((System.ComponentModel.ISupportInitialize)(this.PicBox)).EndInit();
            this.OuterPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private string m_sPicName = "";
        /// <summary>
        /// Each zoom step scales by 1.25, and MINMAX keeps the size between a fifth of the panel
        /// and five times it. Example with the 210 by 190 panel: zoom in is allowed while the
        /// picture is under 1050 wide and 950 tall, zoom out while it is over 42 wide and 38 tall.
        /// </summary>
        private double ZOOMFACTOR = 1.25;
		private int MINMAX = 5;
		private bool bModify = true;        

        public PictureBox()
		{
			InitializeComponent();
            InitCtrl();
		}

        public double Zoom
        {
            get { return ZOOMFACTOR; }
        }

        public System.Drawing.Image ImageSource
        {
            get
            {
                return this.PicBox.Image;
            }
            // The image is copied into a new Bitmap, which replaces and releases the copy shown
            // before, and the box is sized to its pixels. A null or unreadable value collapses the
            // box to 0x0 instead of throwing.
            set
            {
                try
                {
                    Bitmap bmp = new Bitmap(value);
                    Image old = PicBox.Image;
                    PicBox.Image = bmp;
                    if (old != null) old.Dispose();
                    this.PicBox.Width = bmp.Width;
                    this.PicBox.Height = bmp.Height;
                }
                catch (Exception)
                {
                    PicBox.Width = 0;
                    PicBox.Height = 0;
                }
            }
        }

		[Browsable(false)]
        public String Picture
        {
            get { return m_sPicName; }
            set
            {
                if (null != value)
                {
                    if (System.IO.File.Exists(value))
                    {
                        try
                        {
                            Image old = PicBox.Image;
                            // Image.FromFile keeps the file open until the image is disposed. It
                            // throws OutOfMemoryException for a file that is not a valid image,
                            // and then the old picture and name stay.
                            PicBox.Image = System.Drawing.Image.FromFile(value);
                            if (old != null) old.Dispose();
                            m_sPicName = value;
                        }
                        catch (System.OutOfMemoryException)
                        {
                        }
                    }
                }
            } // set
        }// property

        [Browsable(false)]
        public BorderStyle Border
        {
            get
            { return OuterPanel.BorderStyle; }
            set { OuterPanel.BorderStyle = value; }
        }

        public bool Modify
        {
            get { return bModify; }
            set
            {
                // When switched off, the picture is pinned at the panel's current
                // AutoScrollPosition, which is zero or negative, so it stays where it was shown.
                // When switched on, its negated location, taken before any move, becomes the
                // scroll position again once it is back at the origin. Example: scrolled 40 to the
                // right, the picture sits at -40 while off, and scrolling resumes at 40.
                bModify = value;
                Point pScrollPool;
                Point pOriginonPool;
                pScrollPool = new Point(-PicBox.Location.X, -PicBox.Location.Y);
                PicBox.Location = new Point(OuterPanel.AutoScrollPosition.X, OuterPanel.AutoScrollPosition.Y);
                pOriginonPool = PicBox.Location;
                OuterPanel.AutoScroll = bModify;
                if (false == bModify)
                    PicBox.Location = pOriginonPool;
                else
                {
                    PicBox.Location = new Point(0, 0);
                    OuterPanel.AutoScrollPosition = pScrollPool;
                }
            }
        }
        public Size View
        {
            get
            { return this.PicBox.Size; }
            set
            {
                PicBox.Size = value;
            }
        }

        public Point Position
        {
            get
            { return this.PicBox.Location; }
            set
            {
                PicBox.Location = value;
            }
        }

        private void InitCtrl()
        {
            PicBox.SizeMode = PictureBoxSizeMode.StretchImage;
            PicBox.Location = new Point(0, 0);
            OuterPanel.Dock = DockStyle.Fill;
            OuterPanel.Cursor = Cursors.NoMove2D;
            OuterPanel.AutoScroll = true;
            OuterPanel.MouseEnter += new EventHandler(PicBox_MouseEnter);
            PicBox.MouseEnter += new EventHandler(PicBox_MouseEnter);
            OuterPanel.MouseWheel += new MouseEventHandler(PicBox_MouseWheel);
            PicBox.MouseDown += new MouseEventHandler(PicBox_MouseDown);
            PicBox.MouseMove += new MouseEventHandler(PicBox_MouseMove);
        }

        private void OuterPanel_MouseClick(object sender, System.Windows.Forms.MouseEventArgs me)
        {
            PicBox.Location = new Point(me.X - PicBox.Width / 2, me.Y - PicBox.Height / 2);
        }

        private void RedCross()
        {
            Bitmap myCross = new Bitmap(OuterPanel.Width, OuterPanel.Height, System.Drawing.Imaging.PixelFormat.Format16bppRgb555);
            Graphics gMyCross = Graphics.FromImage(myCross);
            Pen redPen = new Pen(Color.Red, 5);

            gMyCross.DrawLine(redPen, 0, 0, OuterPanel.Width, OuterPanel.Height);
            gMyCross.DrawLine(redPen, 0, OuterPanel.Height, OuterPanel.Width, 0);
            PicBox.Image = myCross;
            gMyCross.Dispose();

        }

        public void ZoomIn()
        {
            if (PicBox.Width < MINMAX * OuterPanel.Width && PicBox.Height < MINMAX * OuterPanel.Height)
            {
                // Convert.ToInt32 rounds halves to even, so 138 by 140 grows to 172 by 175 (from
                // 172.5 and 175.0).
                PicBox.Width = Convert.ToInt32(PicBox.Width * ZOOMFACTOR);
                PicBox.Height = Convert.ToInt32(PicBox.Height * ZOOMFACTOR);
                PicBox.SizeMode = PictureBoxSizeMode.StretchImage;
            }
        }

        public void ZoomOut()
        {
            if (PicBox.Width > OuterPanel.Width / MINMAX && PicBox.Height > OuterPanel.Height / MINMAX)
            {
                PicBox.SizeMode = PictureBoxSizeMode.StretchImage;
                PicBox.Width = Convert.ToInt32(PicBox.Width / ZOOMFACTOR);
                PicBox.Height = Convert.ToInt32(PicBox.Height / ZOOMFACTOR);
            }
        }
        private void PicBox_MouseWheel(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // A negative delta, reported when the wheel turns toward the user, zooms in; any other
            // delta zooms out. The handler is attached to the panel.
            if (Modify)
            {
                //set the picture scale while zoom
                if (e.Delta < 0)
                    ZoomIn();
                else
                    ZoomOut();
            }

        }
        private void PicBox_MouseEnter(object sender, System.EventArgs e)
        {
            // Focus is taken on entering only while Modify is on.
            if (false == PicBox.Focused)
            {
                if (Modify)
                    PicBox.Focus();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
                // The shown image is a copy made by this control or a file loaded by it, so it is
                // disposed along with the control.
                if (PicBox.Image != null) PicBox.Image.Dispose();
            }
            base.Dispose(disposing);
        }

        private void PicBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (Modify)
            {
                // The move handler measures drag distance from this point.
                clickPosn.X = e.X;
                clickPosn.Y = e.Y;
            }
        }

        /// <summary>
        /// scrollPosn accumulates drag deltas. Assigning AutoScrollPosition takes positive offsets,
        /// and WinForms clamps them to the scrollable range; scrollPosn then takes the clamped
        /// position, so dragging back moves the picture at once.
        /// </summary>
        private void PicBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && Modify)
            {
                // Example: grabbed at x 100 and moved to 90, the scroll x grows by 10, so the
                // picture follows the pointer to the left.
                scrollPosn.X = scrollPosn.X + clickPosn.X - e.X;
                scrollPosn.Y = scrollPosn.Y + clickPosn.Y - e.Y;
                OuterPanel.AutoScrollPosition = scrollPosn;
                scrollPosn = new Point(-OuterPanel.AutoScrollPosition.X, -OuterPanel.AutoScrollPosition.Y);
            }
        }
    }
}
