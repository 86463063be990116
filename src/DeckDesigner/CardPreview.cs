/*
 * Shows one picture in a zoomable PictureBox: either a stored deck image taken from
 * DesignerMain.TheImageList, or the rendered image of a card or back. The title names what is
 * shown. The zoom buttons only forward to the picture box. Close is the form's CancelButton, so
 * Escape also closes the dialog.
 */
using System.Drawing;
using System.Windows.Forms;

namespace DeckDesigner
{
    /// <summary>
    /// Dialog that shows one of the deck's images, or a card or back as it is drawn, to zoom in
    /// and out of and drag about.
    /// </summary>
    public class CardPreview : System.Windows.Forms.Form
    {
        private PictureBoxCtrl.PictureBox pictureBox;
        private System.Windows.Forms.Button bttnZoomIn;
        private System.Windows.Forms.Button bttnZoomOut;
        private System.Windows.Forms.Button bttnClose;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// For PreviewType.Image, index is the zero-based position in DesignerMain.TheImageList and
        /// props is not used; for Card and Back, props is the card drawn.
        /// </summary>
        public CardPreview(TemplateProperties props, int index, PreviewType type)
        {
            this.InitializeComponent();

            if (type == PreviewType.Image)
            {
                // This index is read directly as a zero-based list position, unlike the one-based
                // image indices that cards keep.
                ImageListItem item = DesignerMain.TheImageList[index] as ImageListItem;
                this.pictureBox.ImageSource = item.image;
                this.Text = "Image Preview - " + item.Text;
            }
            else
            {
                // Card and Back both render through GetCardImage(true) and differ only in the
                // title prefix. The prefix is followed by the name of the face that the template
                // deck has selected for props.
                this.pictureBox.ImageSource = props.GetCardImage(true);
                this.Text = (type == PreviewType.Back ? "Back Preview - " : "Card Preview - ") +
                    props.GetCardName(TemplateDeck.GetTemplateDeck().GetSelectedFace(props).CardName);
            }
        }

        private void bttnZoomIn_Click(object sender, System.EventArgs e)
        {
            this.pictureBox.ZoomIn();
        }

        private void bttnZoomOut_Click(object sender, System.EventArgs e)
        {
            this.pictureBox.ZoomOut();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureBox = new PictureBoxCtrl.PictureBox();
            this.bttnZoomIn = new System.Windows.Forms.Button();
            this.bttnZoomOut = new System.Windows.Forms.Button();
            this.bttnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            this.pictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox.Border = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Location = new System.Drawing.Point(12, 12);
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.Size = new System.Drawing.Size(360, 420);
            this.pictureBox.TabIndex = 0;
            // 
            // bttnZoomIn
            // 
            this.bttnZoomIn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bttnZoomIn.Location = new System.Drawing.Point(12, 441);
            this.bttnZoomIn.Name = "bttnZoomIn";
            this.bttnZoomIn.Size = new System.Drawing.Size(75, 23);
            this.bttnZoomIn.TabIndex = 1;
            this.bttnZoomIn.Text = "Zoom &In";
            this.bttnZoomIn.UseVisualStyleBackColor = true;
            this.bttnZoomIn.Click += new System.EventHandler(this.bttnZoomIn_Click);
            // 
            // bttnZoomOut
            // 
            this.bttnZoomOut.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.bttnZoomOut.Location = new System.Drawing.Point(93, 441);
            this.bttnZoomOut.Name = "bttnZoomOut";
            this.bttnZoomOut.Size = new System.Drawing.Size(75, 23);
            this.bttnZoomOut.TabIndex = 2;
            this.bttnZoomOut.Text = "Zoom &Out";
            this.bttnZoomOut.UseVisualStyleBackColor = true;
            this.bttnZoomOut.Click += new System.EventHandler(this.bttnZoomOut_Click);
            // 
            // bttnClose
            // 
            this.bttnClose.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnClose.Location = new System.Drawing.Point(297, 441);
            this.bttnClose.Name = "bttnClose";
            this.bttnClose.Size = new System.Drawing.Size(75, 23);
            this.bttnClose.TabIndex = 3;
            this.bttnClose.Text = "&Close";
            this.bttnClose.UseVisualStyleBackColor = true;
            // 
            // CardPreview
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnClose;
            this.ClientSize = new System.Drawing.Size(384, 476);
            this.Controls.Add(this.bttnClose);
            this.Controls.Add(this.bttnZoomOut);
            this.Controls.Add(this.bttnZoomIn);
            this.Controls.Add(this.pictureBox);
            this.MinimizeBox = false;
            this.Name = "CardPreview";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Preview";
            this.ResumeLayout(false);

        }
    }
}
