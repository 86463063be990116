/*
 * Dialog for JPEG quality and high-quality resampling choices for PDF and VASSAL output; callers
 * set the properties, show the form and read them back after OK, which Enter selects and Escape
 * cancels.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace DeckDesigner
{
	/// <summary>
	/// Summary description for Options.
	/// </summary>
	public class OptionsForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.NumericUpDown numPdfQuality;
		private System.Windows.Forms.NumericUpDown numVassalQuality;
		private System.Windows.Forms.Button bttnOK;
		private System.Windows.Forms.Button bttnCancel;
		private System.Windows.Forms.CheckBox cbPdfHQ;
		private System.Windows.Forms.CheckBox cbVassalHQ;
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.numPdfQuality = new System.Windows.Forms.NumericUpDown();
            this.numVassalQuality = new System.Windows.Forms.NumericUpDown();
            this.bttnOK = new System.Windows.Forms.Button();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.cbPdfHQ = new System.Windows.Forms.CheckBox();
            this.cbVassalHQ = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.numPdfQuality)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVassalQuality)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(32, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(95, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "PDF image quality:";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 41);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(115, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "VASSAL image quality:";
            // 
            // numPdfQuality
            // 
            this.numPdfQuality.Location = new System.Drawing.Point(133, 12);
            this.numPdfQuality.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numPdfQuality.Name = "numPdfQuality";
            this.numPdfQuality.Size = new System.Drawing.Size(82, 20);
            this.numPdfQuality.TabIndex = 2;
            this.numPdfQuality.Value = new decimal(new int[] {
            95,
            0,
            0,
            0});
            // 
            // numVassalQuality
            // 
            this.numVassalQuality.Location = new System.Drawing.Point(133, 38);
            this.numVassalQuality.Minimum = new decimal(new int[] {
            20,
            0,
            0,
            0});
            this.numVassalQuality.Name = "numVassalQuality";
            this.numVassalQuality.Size = new System.Drawing.Size(82, 20);
            this.numVassalQuality.TabIndex = 3;
            this.numVassalQuality.Value = new decimal(new int[] {
            95,
            0,
            0,
            0});
            // 
            // bttnOK
            // 
            this.bttnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnOK.Location = new System.Drawing.Point(155, 75);
            this.bttnOK.Name = "bttnOK";
            this.bttnOK.Size = new System.Drawing.Size(75, 23);
            this.bttnOK.TabIndex = 4;
            this.bttnOK.Text = "&OK";
            this.bttnOK.UseVisualStyleBackColor = true;
            // 
            // bttnCancel
            // 
            this.bttnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Location = new System.Drawing.Point(236, 75);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(75, 23);
            this.bttnCancel.TabIndex = 5;
            this.bttnCancel.Text = "&Cancel";
            this.bttnCancel.UseVisualStyleBackColor = true;
            // 
            // cbPdfHQ
            // 
            this.cbPdfHQ.AutoSize = true;
            this.cbPdfHQ.Checked = true;
            this.cbPdfHQ.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPdfHQ.Location = new System.Drawing.Point(221, 15);
            this.cbPdfHQ.Name = "cbPdfHQ";
            this.cbPdfHQ.Size = new System.Drawing.Size(95, 17);
            this.cbPdfHQ.TabIndex = 6;
            this.cbPdfHQ.Text = "HQ resampling";
            this.cbPdfHQ.UseVisualStyleBackColor = true;
            // 
            // cbVassalHQ
            // 
            this.cbVassalHQ.AutoSize = true;
            this.cbVassalHQ.Checked = true;
            this.cbVassalHQ.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbVassalHQ.Location = new System.Drawing.Point(221, 41);
            this.cbVassalHQ.Name = "cbVassalHQ";
            this.cbVassalHQ.Size = new System.Drawing.Size(95, 17);
            this.cbVassalHQ.TabIndex = 7;
            this.cbVassalHQ.Text = "HQ resampling";
            this.cbVassalHQ.UseVisualStyleBackColor = true;
            // 
            // OptionsForm
            // 
            this.AcceptButton = this.bttnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.ClientSize = new System.Drawing.Size(323, 110);
            this.Controls.Add(this.cbVassalHQ);
            this.Controls.Add(this.cbPdfHQ);
            this.Controls.Add(this.bttnCancel);
            this.Controls.Add(this.bttnOK);
            this.Controls.Add(this.numVassalQuality);
            this.Controls.Add(this.numPdfQuality);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "OptionsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Options";
            ((System.ComponentModel.ISupportInitialize)(this.numPdfQuality)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numVassalQuality)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion
		public OptionsForm()
		{
			InitializeComponent();
            // The VASSAL resampling box stays hidden, so VassalHighQuality keeps whatever was set,
            // or the designer's checked default.
            cbVassalHQ.Visible = false;
		}

		private System.ComponentModel.IContainer components = null;

		public long PdfJpegQuality
		{
			get
			{
				// The getter truncates the decimal, which holds whole numbers since no decimal
				// places are set.
				return (long)numPdfQuality.Value;
			}
			set
			{
				// A value outside 20 to the control's default maximum of 100 makes the
				// NumericUpDown setter throw.
				numPdfQuality.Value = value;
			}
		}

		public long VassalJpegQuality
		{
			get
			{
				return (long)numVassalQuality.Value;
			}
			set
			{
				numVassalQuality.Value = value;
			}
		}

		public bool PdfHighQuality
		{
			get
			{
				return cbPdfHQ.Checked;
			}
			set
			{
				cbPdfHQ.Checked = value;
			}
		}

		public bool VassalHighQuality
		{
			get
			{
				return cbVassalHQ.Checked;
			}
			set
			{
				cbVassalHQ.Checked = value;
			}
		}
	}
}
