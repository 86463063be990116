/*
 * A user control that edits the shared image list held in DesignerMain.TheImageList. The
 * constructor shows a clone of each shared item, so the view and the shared list are separate
 * objects kept in step only by position: adding, deleting and editing the Format column each apply
 * the same change to both at the same index. The current selection is tracked one-based in
 * iSelection, where zero means nothing is selected, and delete, export and preview all act on it.
 */
namespace DeckDesigner
{
#region Using Statements

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion Using Statements

	/// <summary>
	/// This is a List control for containing card images references
	/// and imported.
	/// </summary>
    public class ImageList : System.Windows.Forms.UserControl
    {
        #region Component Designer generated code
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private ListViewEx.ListViewEx listImages;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button bttnDelete;
        private System.Windows.Forms.Button bttnExport;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Button bttnPreview;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.PictureBox picThumbnail;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.listImages = new ListViewEx.ListViewEx();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.button1 = new System.Windows.Forms.Button();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.bttnDelete = new System.Windows.Forms.Button();
            this.bttnExport = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.bttnPreview = new System.Windows.Forms.Button();
            this.picThumbnail = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // listImages
            // 
            this.listImages.AllowColumnReorder = true;
            this.listImages.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.listImages.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            this.listImages.DoubleClickActivation = false;
            this.listImages.FullRowSelect = true;
            this.listImages.GridLines = true;
            this.listImages.HideSelection = false;
            this.listImages.Location = new System.Drawing.Point(97, 17);
            this.listImages.MultiSelect = false;
            this.listImages.Name = "listImages";
            this.listImages.Size = new System.Drawing.Size(297, 157);
            this.listImages.TabIndex = 7;
            this.listImages.UseCompatibleStateImageBehavior = false;
            this.listImages.View = System.Windows.Forms.View.Details;
            this.listImages.SubItemClicked += new ListViewEx.SubItemEventHandler(this.listImages_SubItemClicked);
            this.listImages.SelectedIndexChanged += new System.EventHandler(this.listImages_SelectedIndexChanged);
            this.listImages.SubItemEndEditing += new ListViewEx.SubItemEndEditingEventHandler(this.listImages_SubItemEndEditing);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Image";
            this.columnHeader1.Width = 210;
            // 
            // columnHeader2
            // 
            this.columnHeader2.Text = "Format";
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(3, 17);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(88, 57);
            this.button1.TabIndex = 6;
            this.button1.Text = "New Image...";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // bttnDelete
            // 
            this.bttnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnDelete.Location = new System.Drawing.Point(400, 48);
            this.bttnDelete.Name = "bttnDelete";
            this.bttnDelete.Size = new System.Drawing.Size(73, 26);
            this.bttnDelete.TabIndex = 8;
            this.bttnDelete.Text = "Delete";
            this.bttnDelete.UseVisualStyleBackColor = true;
            this.bttnDelete.Click += new System.EventHandler(this.bttnDelete_Click);
            // 
            // bttnExport
            // 
            this.bttnExport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnExport.Location = new System.Drawing.Point(400, 79);
            this.bttnExport.Name = "bttnExport";
            this.bttnExport.Size = new System.Drawing.Size(73, 26);
            this.bttnExport.TabIndex = 9;
            this.bttnExport.Text = "Export...";
            this.bttnExport.UseVisualStyleBackColor = true;
            this.bttnExport.Click += new System.EventHandler(this.bttnExport_Click);
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.Filter = "JPG files | *.jpg";
            // 
            // bttnPreview
            // 
            this.bttnPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnPreview.Location = new System.Drawing.Point(400, 16);
            this.bttnPreview.Name = "bttnPreview";
            this.bttnPreview.Size = new System.Drawing.Size(73, 26);
            this.bttnPreview.TabIndex = 10;
            this.bttnPreview.Text = "Preview...";
            this.bttnPreview.UseVisualStyleBackColor = true;
            this.bttnPreview.Click += new System.EventHandler(this.bttnPreview_Click);
            // 
            // picThumbnail
            // 
            this.picThumbnail.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.picThumbnail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picThumbnail.Location = new System.Drawing.Point(3, 88);
            this.picThumbnail.Name = "picThumbnail";
            this.picThumbnail.Size = new System.Drawing.Size(88, 86);
            this.picThumbnail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.picThumbnail.TabIndex = 11;
            this.picThumbnail.TabStop = false;
            // 
            // ImageList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.picThumbnail);
            this.Controls.Add(this.bttnPreview);
            this.Controls.Add(this.bttnExport);
            this.Controls.Add(this.bttnDelete);
            this.Controls.Add(this.listImages);
            this.Controls.Add(this.button1);
            this.Name = "ImageList";
            this.Size = new System.Drawing.Size(483, 188);
            ((System.ComponentModel.ISupportInitialize)(this.picThumbnail)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        #region Member Variables
        /// <summary>
        /// Hidden drop-down that the list view shows over the Format column while that cell is
        /// edited; it offers only the four format names added in the constructor.
        /// </summary>
        ComboBox formatSelector = new ComboBox();
        /// <summary>
        /// One-based index of the selected row, kept up to date by listImages_SelectedIndexChanged;
        /// 0 means no selection.
        /// </summary>
        int iSelection = 0;
        #endregion Member Variables

        #region Constructors

        /// <summary>
        /// Creates an instance of this class
        /// </summary>
        public ImageList()
        {
            InitializeComponent();

            foreach (ImageListItem item in DesignerMain.TheImageList)
            {
                // Cloning keeps edits in the view from reaching the shared items directly; the
                // handlers below copy each change across by index.
                listImages.Items.Add( item.Clone() as ListViewItem );
            }
            this.formatSelector.Visible = false;

            this.formatSelector.DropDownStyle =
                ComboBoxStyle.DropDownList;

            this.Controls.Add(this.formatSelector);

            this.formatSelector.Items.Add("JPG");
            this.formatSelector.Items.Add("GIF");
            this.formatSelector.Items.Add("BMP");
            this.formatSelector.Items.Add("PNG");
        }

		/// <summary>
		/// Creates a form hosting an image list.
		/// </summary>
		/// <returns>The image list form.</returns>
        public static Form CreateForm(int iSelection)
        {
            ImageListForm form = new ImageListForm();

			// The index passed in is one-based, matching Selected(); 0 or an out-of-range value
			// leaves nothing selected.
			form.ImageList.MakeSelection(iSelection);
			
            return form;
        }
        #endregion // Constructors

        #region Public Methods

        /// <summary>
        /// Adds a new image to the list.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (this.openFileDialog1.ShowDialog(this) == DialogResult.OK)
            {
				try
				{
	                ImageListItem item = new ImageListItem(this.openFileDialog1.FileName);
	                // Items.Add returns the same item, so the Format sub-item goes onto the new
	                // row itself. The clone for the shared list is taken after that, so it carries
	                // the JPG format too.
	                ListViewItem extraItem = this.listImages.Items.Add(item);

					extraItem.SubItems.Add("JPG");
					
					DesignerMain.TheImageList.Add(item.Clone());

				}
				catch (Exception ex)
				{
					// If creating the item fails, nothing is added to either list, and the user is
					// told why.
					MessageBox.Show(this, ex.Message);
				}
            }
        }

		/// <summary>
		/// Selects a ListViewItem that this contains.
		/// </summary>
	    /// <param name="i">The one-based index to select.</param>
		public void MakeSelection(int i)
		{
			// Example: with three rows, i = 2 selects the second row (index 1), while i = 0 or i =
			// 4 changes nothing.
			if (i > 0 && this.listImages.Items.Count >= i)
			{
				this.listImages.SelectedIndices.Add(i - 1);
			}
		} // ImageList.MakeSelection(int)
		
		/// <summary>
		/// Determines which image slot is currently active.
		/// </summary>
		/// <returns>One based index of the selection.</returns>
		public int Selected()
		{
			return iSelection;
		}
		
		#endregion // Public Methods.

        #region Events
        private void bttnDelete_Click(object sender, EventArgs e)
        {
            // Removal happens at the same zero-based position in the view and in the shared list,
            // which holds only while both contain the same items in the same order.
            if(Selected() > 0)
            {
                int iUnderlyingIndex = Selected() - 1;

                this.listImages.Items.RemoveAt(iUnderlyingIndex);
					
                DesignerMain.TheImageList.RemoveAt(iUnderlyingIndex);
    
                if (DesignerMain.Designer != null)
                {
                    // The designer is told the one-based slot number, so deleting the first row
                    // passes 1.
                    DesignerMain.Designer.ImageDeleted(iUnderlyingIndex + 1);
                }
            }
        }

        private void bttnExport_Click(object sender, EventArgs e)
        {
            if (this.Selected() > 0)
            {
                // MultiSelect is off, so the first selected item is the only one.
                ImageListItem ctlItem = 
					this.listImages.SelectedItems[0] as ImageListItem;

                // The file is written as the JPEG that the dialog's filter names; the Format
                // column value is not consulted here.
                if(this.saveFileDialog1.ShowDialog(this) == 
                    DialogResult.OK)
                {
                    Image img = ctlItem.image;
                    img.Save(this.saveFileDialog1.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                }                
            }
        }

        private void bttnPreview_Click(object sender, EventArgs e)
        {
            // The preview takes a zero-based index, so the one-based selection is reduced by one;
            // a selection of 3 previews slot 2.
            int index = this.Selected();
            if(index > 0)
            {
                CardPreview preview =
                    new CardPreview(null, index - 1,
                        PreviewType.Image);
                preview.ShowDialog(this);                
            }
        }
        #endregion

        private void listImages_SubItemClicked(object sender, ListViewEx.SubItemEventArgs e)
        {
            // Only sub-item 1, the Format column, is editable; clicks on the image name column
            // start no editor.
            if(e.SubItem == 1)
            {
                this.listImages.StartEditing(
                    this.formatSelector, e.Item, e.SubItem );
            }
        }

        private void listImages_SubItemEndEditing(object sender, ListViewEx.SubItemEndEditingEventArgs e)
        {
            // Manually tie the item to the underlying data.

            ListViewItem item = DesignerMain.TheImageList[e.Item.Index] as ListViewItem;

            // The edited text is copied to the shared item at the same row position, so the chosen
            // format reaches the data the rest of the program reads.
            item.SubItems[e.SubItem].Text = e.DisplayText;

        }

        private void listImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            

            if (this.listImages.SelectedIndices.Count > 0)
            {
                // iSelection is one indexed: zero means no image, whereas
                // the list uses zero for the first one.

                this.iSelection = this.listImages.SelectedIndices[0] + 1;

                // The thumbnail is taken from the shared list rather than the view item, relying
                // on both lists holding the same image at each index.
                ImageListItem item = DesignerMain.TheImageList[this.iSelection - 1] as ImageListItem;
                this.picThumbnail.Image = item.image;
            }
            else
            {
                // With no selection the thumbnail is cleared, and delete, export and preview all
                // do nothing.
                this.iSelection = 0;
                this.picThumbnail.Image = null;
            }
        }
    } // DeckDesigner.ImageList
} // DeckDesigner
