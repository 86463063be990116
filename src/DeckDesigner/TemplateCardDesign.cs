/*
 * A card preview control that paints a card's background, its positioned and zoomed image and the
 * template face and subtype drawings, and lets the user pan the image by dragging and zoom it with
 * the mouse wheel. Position and zoom live in fX, fY and fZoom and are written back into the bound
 * TemplateProperties whenever the user changes them, so the card keeps the view it was last given.
 * A TemplateCardOverlay fills the control and is invalidated whenever this control is, so both
 * layers redraw together. The control is clipped to a rectangle or, when the deck defines a corner
 * radius, to a rounded rectangle.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows;
using System.Windows.Forms;

namespace DeckDesigner
{
	/// <summary>
	/// A control for previewing the output of a TemplateProperties.
	/// </summary>
    public class TemplateCardDesign : DeckDesigner.TemplateImage
    {
        #region Public Events
        /// <summary>
        /// A delegate for when the zoom changes.
        /// </summary>
        /// <param name="newZoom"></param>
        public delegate void OnZoomChanged(float newZoom);
        /// <summary>
        /// Event that occurs when the image has been zoomed in or out.
        /// </summary>
        public event OnZoomChanged ZoomChanged = null;
        #endregion

        #region Private Member Fields
        /// <summary>
        /// Scale applied to the card image; 1.0 draws it at its pixel size.
        /// </summary>
        private float fZoom = 1.0f;
        /// <summary>
        /// fX and fY are the offset, in control pixels, of the image's top-left corner.
        /// </summary>
        private float fX = 0.0f;
        private float fY = 0.0f;
        /// <summary>
        /// True only between a mouse press on an unlocked image and the next release.
        /// </summary>
        bool drag = false;
        /// <summary>
        /// Outline drawn around the card on each paint; built once in the constructor.
        /// </summary>
        GraphicsPath border = null;

        /// <summary>
        /// Image offset and mouse position captured at the press; each move computes the new offset
        /// from these.
        /// </summary>
        PointF startImg = new PointF(0, 0);
        PointF startMouse = new PointF(0, 0);
        private TemplateProperties props = null;
        private DeckDesigner.TemplateCardOverlay templateCardOverlay1;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of this control.
        /// </summary>
        public TemplateCardDesign()
        {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            this.DoubleBuffered = true;

            // path becomes the control's clip region, while border holds the same shape for
            // drawing the outline, so each can be used on its own.
            GraphicsPath path = new GraphicsPath();
            this.border = new GraphicsPath();
            TemplateDeck deck = null;
            // If the deck cannot be loaded the exception is dropped and the card falls back to
            // square corners.
            try
            {
                deck = TemplateDeck.GetTemplateDeck();
            }
            catch (Exception)
            {
            }
            if (deck != null && deck.CornerRadius>0)
            {
                // The outline starts and ends at the top-right corner so the figure closes on
                // itself, and each corner is rounded by the deck's radius. The size used is the
                // control's size at this point, as set by InitializeComponent.
                Cpp.Diagram.Rounded.Corners rounder = new Cpp.Diagram.Rounded.Corners(
                    new PointF[]
                        {
                            new PointF(Width, 0),
                            new PointF(0, 0),
                            new PointF(0, Height),
                            new PointF(Width, Height),
                            new PointF(Width, 0)
                        },
                    deck.CornerRadius);
                rounder.Execute(path);

                // A second rounder with identical points produces the separate border path.
                rounder = new Cpp.Diagram.Rounded.Corners(
                    new PointF[]
                        {
                            new PointF(Width, 0),
                            new PointF(0, 0),
                            new PointF(0, Height),
                            new PointF(Width, Height),
                            new PointF(Width, 0)
                        },
                    deck.CornerRadius);
                rounder.Execute(border);
            }
            else
            {
                path.AddRectangle(new Rectangle(0, 0, this.Width, this.Height));
                border.AddRectangle(new Rectangle(0, 0, this.Width, this.Height));
            }

            // Setting Region clips both painting and mouse hits to the card shape, so clicks in
            // rounded-off corners do not reach this control.
            this.Region = new Region(path);

            this.Refresh();
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets/sets the properties that this is being mapped against.
        /// </summary>
        public TemplateProperties Properties
        {
            get
            {
                return this.props;
            }
            set
            {
                this.props = value;
                // The overlay is given the same properties object, so both layers draw the same
                // card.
                this.Overlay.Properties = this.props;
            }
        }

        public TemplateCardOverlay Overlay
        {
            get
            {
                return this.templateCardOverlay1;
            }
        }

        /// <summary>
        /// Setting Zoom only stores the value and raises ZoomChanged; unlike ZoomIn, ZoomOut and
        /// ZoomReset it neither writes into Properties nor repaints.
        /// </summary>
        public float Zoom
        {
            get { return fZoom; }
            set
            {
                fZoom = value;
                if (ZoomChanged != null)
                {
                    ZoomChanged(fZoom);
                }                
            }
        }

        /// <summary>
        /// Gets/sets the location of the image.
        /// </summary>
        public PointF ImageLocation
        {
            get
            {
                return new PointF(fX,fY);
            }
            // Setting the location only stores it; no repaint is requested and Properties.Location
            // is not updated.
            set
            {
                fX = value.X;
                fY = value.Y;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Draws a card.
        /// </summary>
        /// <param name="cardProps">The properties of the card.</param>
        /// <param name="w">The width of the drawable area.</param>
        /// <param name="h">The height of the drawable area.</param>
        /// <param name="x">The x position to start drawing from.</param>
        /// <param name="y">The y position to start drawing from.</param>
        /// <param name="zoom">The zoom factor to use to draw the card image.</param>
        /// <param name="g">The graphics object to draw the card in.</param>
        /// <param name="highQuality">Whether to draw the card at high quality.</param>
        public static void DrawCardDesign(
            TemplateProperties cardProps, 
            int w, int h,
            float x, float y, float zoom, 
            Graphics g,
            bool highQuality )
        {
            // The background fill covers the whole w by h area first, so any part the image does
            // not reach shows BackColor.
            SolidBrush brush = new SolidBrush(cardProps.BackColor);
            g.FillRectangle(brush, 0, 0, w, h);
            brush.Dispose();

            // Draw the image that underlies everything.
            Bitmap img = (Bitmap)cardProps.CreateImage();
            if (img != null)
            {
                // Example: a 200 by 100 image at zoom 1.5 is drawn 300 by 150 pixels, with its
                // top-left at (x, y).
                float fWidth = img.Width * zoom;
                float fHeight = img.Height * zoom;

                RectangleF src = new RectangleF(0, 0, img.Width, img.Height);
                RectangleF dest =
                    new RectangleF(x, y, fWidth, fHeight);

                // The high-quality path resamples the pixels with a Lanczos filter to the zoomed
                // size and draws the result unscaled, so the int casts drop any fractional part of
                // the size; the fast path lets GDI+ scale the source rectangle into dest.
                if (highQuality)
                {
                    ResamplingService resampler = new ResamplingService();
                    resampler.Filter = ResamplingFilters.Lanczos8;
                    ushort[][,] bitmapData = ResampleUtility.ConvertBitmapToArray(img);

                    ushort[][,] newBitmapData = resampler.Resample(
                        bitmapData,
                        (int)fWidth,
                        (int)fHeight);

                    Bitmap newImg = ResampleUtility.ConvertArrayToBitmap(
                        newBitmapData);
                    g.DrawImage(newImg, x, y, newImg.Width, newImg.Height);
                    newImg.Dispose();
                }
                else
                {
                    g.DrawImage(img,
                        dest,
                        src,
                        GraphicsUnit.Pixel);
                }

                // The bitmap from CreateImage is disposed after drawing on both paths.
                img.Dispose();
            }
            TemplateDeck deck = TemplateDeck.GetTemplateDeck();
            TemplateFace face = deck.GetSelectedFace(cardProps);
            TemplateSubtype subtype = deck.GetSelectedSubtype(cardProps);
 
            // Template drawings are skipped entirely when ShowTemplate is off, leaving only
            // background and image.
            if (cardProps.ShowTemplate)
            {
                // Face collections are drawn in their stored order, so a later collection paints
                // over an earlier one; collections of any other type are ignored.
                foreach (DrawCollection collection in
                                face.DrawCollections)
                {
                    if (collection is PictureCollection)
                    {
                        TemplateCardOverlay.DrawPictures(
                            g, true,
                            face, cardProps,
                            ((PictureCollection)collection).Pictures);
                    }
                    else if (collection is AutotextCollection)
                    {
                        TemplateCardOverlay.DrawAutotexts(
                            g, true, cardProps,
                            ((AutotextCollection)collection).AutoTexts);
                    }
                    else if (collection is ShapeCollection)
                    {
                        TemplateCardOverlay.DrawShapes(
                            g, true, cardProps,
                            ((ShapeCollection)collection).Draw);
                    }
                }

                // The subtype is optional; when present its drawings come after the face's, so
                // they appear on top.
                if (subtype != null)
                {
                    foreach (DrawCollection collection in
                        subtype.DrawCollections)
                    {
                        if (collection is PictureCollection)
                        {
                            TemplateCardOverlay.DrawPictures(
                                g, true,
                                face, cardProps,
                                ((PictureCollection)collection).Pictures);
                        }
                        else if (collection is AutotextCollection)
                        {
                            TemplateCardOverlay.DrawAutotexts(
                                g, true, cardProps,
                                ((AutotextCollection)collection).AutoTexts);
                        }
                        else if (collection is ShapeCollection)
                        {
                            TemplateCardOverlay.DrawShapes(
                                g, true, cardProps,
                                ((ShapeCollection)collection).Draw);
                        }
                    }
                }
            }
        }
        
        #endregion

        #region Overrides
        /// <summary>
        /// Draws the card image.
        /// </summary>
		protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            
            Graphics g = e.Graphics;
             
            // With no properties bound, only the border is drawn.
            if (this.Properties != null)
            {
                // The on-screen paint always uses the fast scaling path; high quality is left to
                // callers that pass true.
                TemplateCardDesign.DrawCardDesign(
                    this.Properties, 
                    this.Width, this.Height,
                    this.fX, this.fY, this.fZoom,
                    g, false );
            }

            // The border is drawn last so it sits over the card image.
            Pen p = new Pen(Brushes.Black, 2);
            g.DrawPath(p, border);
            p.Dispose();
        }
        
        /// <summary>
        /// Starts the dragging operation.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // A locked image cannot be dragged, so the press starts nothing.
            if (this.Properties.LockImage == false)
            {
                this.drag = true;
                this.startMouse = new PointF(e.X, e.Y);
                this.startImg = new PointF(this.fX, this.fY);
            }
        }

		/// <summary>
		/// Handles dragging the image.
		/// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (this.drag)
            {
                // The new offset is the offset at the press plus how far the mouse has moved
                // since. Example: image at (10, 5), press at (100, 100), mouse now at (120, 90)
                // gives (30, -5).
                this.fX = this.startImg.X + (e.X - this.startMouse.X);
                this.fY = this.startImg.Y + (e.Y - this.startMouse.Y);
                // Each move writes the offset into Properties, so the card keeps the position
                // however the drag ends.
                this.Properties.Location = new PointF(this.fX, this.fY);
                this.Invalidate();
            }
        }
        
        /// <summary>
        /// Ends the dragging operation.
        /// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
        {
        	base.OnMouseUp(e);
            this.drag = false;
        }
        
        /// <summary>
        /// Changes the zoom of the image.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);

            // Scrolling toward the user (negative Delta) zooms in; scrolling away zooms out.
            if (e.Delta < 0)
            {
                this.ZoomIn();
            }
            else
            {
                this.ZoomOut();
            }
        }

        /// <summary>
        /// Zooms into the image.
        /// </summary>
        public void ZoomIn()
        {
            // The limit is checked before stepping, so zoom can pass 3.0 by one step: 2.9 becomes
            // 3.19, after which zooming in is refused.
            if ((this.Properties.LockImage == false) &&
                (this.fZoom < 3.00f))
            {
                // Each step adds 10 percent of the current zoom: 1.0 becomes 1.1, then 1.21.
                // Stepping in and back out does not return exactly, since 1.1 less 10 percent is
                // 0.99.
                this.fZoom += 0.10f * this.fZoom;
                this.Properties.Zoom = this.fZoom;
                this.Invalidate();

                if (this.ZoomChanged != null)
                {
                    this.ZoomChanged(this.fZoom);
                }
            }
        }

        /// <summary>
        /// Zooms out from an image.
        /// </summary>
        public void ZoomOut()
        {
            if ((this.Properties.LockImage == false) &&
                (this.fZoom > 0.20f))
            {
                // Each step removes 10 percent of the current value, and the floor works like the
                // ceiling: 0.21 becomes 0.189 and then stops.
                this.fZoom -= 0.10f * this.fZoom;
                this.Properties.Zoom = this.fZoom;
                this.Invalidate();

                if (this.ZoomChanged != null)
                {
                    this.ZoomChanged(this.fZoom);
                }
            }
        }

        /// <summary>
        /// Resets the zoom back to normal.
        /// </summary>
        public void ZoomReset()
        {
            // A locked image keeps its zoom and position; otherwise zoom returns to 1.0 at the
            // origin and both are written back into Properties.
            if (this.Properties.LockImage == false)
            {
                fZoom = 1.0f;
                fX = 0.0f;
                fY = 0.0f;
                this.Properties.Location = new PointF(this.fX, this.fY);
                this.Properties.Zoom = this.fZoom;
                this.Invalidate();

                if (this.ZoomChanged != null)
                {
                    this.ZoomChanged(this.fZoom);
                }
            }
        }

		/// <summary>
		/// Changes the cursor when it enters this control.
		/// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);

            this.Cursor = System.Windows.Forms.Cursors.NoMove2D;
        }

		/// <summary>
		/// Resets the cursor when it exits this control.
		/// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
        #endregion

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			// The overlay is a child control filling this one, so it is invalidated here to keep
			// its drawing in step with the card beneath it.
			templateCardOverlay1.Invalidate();
			base.OnInvalidated(e);
		}
		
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
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.templateCardOverlay1 = new DeckDesigner.TemplateCardOverlay();
            this.SuspendLayout();
            // 
            // templateCardOverlay1
            // 
            this.templateCardOverlay1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templateCardOverlay1.Location = new System.Drawing.Point(0, 0);
            this.templateCardOverlay1.Margin = new System.Windows.Forms.Padding(0);
            this.templateCardOverlay1.Name = "templateCardOverlay1";
            this.templateCardOverlay1.Size = new System.Drawing.Size(218, 300);
            this.templateCardOverlay1.TabIndex = 1;
            // 
            // TemplateCardDesign
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Controls.Add(this.templateCardOverlay1);
            this.Name = "TemplateCardDesign";
            this.Size = new System.Drawing.Size(218, 300);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
