using System;
using System.Threading;
using System.Windows.Forms;

namespace NORTEZA.Progress
{
	/// <summary>
	/// A modal window that shows the progress of work running on another thread, which calls it
	/// through IProgressCallback; every member may be called from that thread. Cancel, or closing
	/// the window, asks the work to stop, and End closes the window.
	/// </summary>
	public class ProgressWindow : System.Windows.Forms.Form, IProgressCallback
	{
		private System.Windows.Forms.Label label;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.Button cancelButton;

		/// <summary>
		/// Set once the window is shown, so that no call from the worker reaches it before.
		/// </summary>
		private ManualResetEvent initEvent = new ManualResetEvent(false);
		private volatile bool requiresClose = false;
		private volatile bool abort = false;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public ProgressWindow()
		{
			this.InitializeComponent();
		}

		#region IProgressCallback
		public void Begin(int minimum, int maximum)
		{
			initEvent.WaitOne();
			Invoke(new MethodInvoker(delegate { this.progressBar.Minimum = minimum; this.progressBar.Maximum = maximum; this.progressBar.Value = minimum; }));
		}

		public void Begin()
		{
			initEvent.WaitOne();
		}

		public void SetRange(int minimum, int maximum)
		{
			Invoke(new MethodInvoker(delegate { this.progressBar.Minimum = minimum; this.progressBar.Maximum = maximum; }));
		}

		public void SetText(string text)
		{
			Invoke(new MethodInvoker(delegate { this.label.Text = text; }));
		}

		public void StepTo(int val)
		{
			Invoke(new MethodInvoker(delegate { this.progressBar.Value = Math.Max(this.progressBar.Minimum, Math.Min(this.progressBar.Maximum, val)); }));
		}

		public void Increment(int val)
		{
			Invoke(new MethodInvoker(delegate { this.progressBar.Value = Math.Min(this.progressBar.Maximum, this.progressBar.Value + val); }));
		}

		public bool IsAborting
		{
			get { return abort; }
		}

		public void End()
		{
			initEvent.WaitOne();
			requiresClose = true;
			Invoke(new MethodInvoker(delegate { this.Close(); }));
		}
		#endregion

		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			initEvent.Set();
		}

		/// <summary>
		/// The window stays until the work ends; closing it first only asks the work to stop.
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (!requiresClose)
			{
				abort = true;
				this.label.Text = "Cancelling...";
				e.Cancel = true;
			}
			base.OnFormClosing(e);
		}

		private void cancelButton_Click(object sender, EventArgs e)
		{
			abort = true;
			this.label.Text = "Cancelling...";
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
			this.label = new System.Windows.Forms.Label();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label
			// 
			this.label.Location = new System.Drawing.Point(12, 9);
			this.label.Name = "label";
			this.label.Size = new System.Drawing.Size(300, 16);
			this.label.TabIndex = 0;
			this.label.Text = "Exporting...";
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 30);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(300, 23);
			this.progressBar.TabIndex = 1;
			// 
			// cancelButton
			// 
			this.cancelButton.Location = new System.Drawing.Point(237, 62);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
			// 
			// ProgressWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(324, 95);
			this.ControlBox = false;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.label);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "ProgressWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Progress";
			this.ResumeLayout(false);

		}
	}
}
