/*
 * A dialog offering the names of the template directories, leaving out hidden ones, and starting
 * on the template the configuration marks as selected; callers read the chosen name from Template
 * after OK.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DeckDesigner
{
    public class TemplateSelection : System.Windows.Forms.Form
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboTemplates;
        private System.Windows.Forms.Button bttnOK;
        private System.Windows.Forms.Button bttnCancel;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public TemplateSelection()
        {
            this.InitializeComponent();

            this.AddTemplates();

            // AddTemplates has already selected the first entry, so this replaces that default
            // with the configured template.
            this.comboTemplates.SelectedItem =
                TemplateConfiguration.GetSelectedTemplate();
        }


        public string Template
        {
            // Throws if nothing is selected, as when no visible template directory exists.
            get { return this.comboTemplates.SelectedItem.ToString(); }
        }

        private void AddTemplates()
        {
            string[] templates = TemplateConfiguration.GetTemplateDirectories();

            foreach (string templatePath in templates)
            {
                System.IO.DirectoryInfo dir = new System.IO.DirectoryInfo(templatePath);
                // A directory carrying the Hidden attribute is never listed, so it cannot be
                // chosen here.
                if ((dir.Attributes & System.IO.FileAttributes.Hidden) == System.IO.FileAttributes.Hidden)
                {
                    continue;
                }

                // Only the last path segment is shown, so a directory at Templates\Basic appears
                // as Basic.
                string template = System.IO.Path.GetFileName(templatePath);

                this.comboTemplates.Items.Add(template);
            }

            // With no directories listed the combo stays without a selection.
            if (this.comboTemplates.Items.Count > 0)
            {
                this.comboTemplates.SelectedIndex = 0;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.comboTemplates = new System.Windows.Forms.ComboBox();
            this.bttnOK = new System.Windows.Forms.Button();
            this.bttnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(54, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Template:";
            // 
            // comboTemplates
            // 
            this.comboTemplates.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboTemplates.FormattingEnabled = true;
            this.comboTemplates.Location = new System.Drawing.Point(72, 12);
            this.comboTemplates.Name = "comboTemplates";
            this.comboTemplates.Size = new System.Drawing.Size(159, 21);
            this.comboTemplates.TabIndex = 1;
            // 
            // bttnOK
            // 
            this.bttnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.bttnOK.Location = new System.Drawing.Point(75, 44);
            this.bttnOK.Name = "bttnOK";
            this.bttnOK.Size = new System.Drawing.Size(75, 23);
            this.bttnOK.TabIndex = 2;
            this.bttnOK.Text = "&OK";
            this.bttnOK.UseVisualStyleBackColor = true;
            // 
            // bttnCancel
            // 
            this.bttnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.bttnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bttnCancel.Location = new System.Drawing.Point(156, 44);
            this.bttnCancel.Name = "bttnCancel";
            this.bttnCancel.Size = new System.Drawing.Size(75, 23);
            this.bttnCancel.TabIndex = 3;
            this.bttnCancel.Text = "Cancel";
            this.bttnCancel.UseVisualStyleBackColor = true;
            // 
            // TemplateSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bttnCancel;
            this.ClientSize = new System.Drawing.Size(243, 79);
            this.Controls.Add(this.bttnCancel);
            this.Controls.Add(this.bttnOK);
            this.Controls.Add(this.comboTemplates);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "TemplateSelection";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Template Selection";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
