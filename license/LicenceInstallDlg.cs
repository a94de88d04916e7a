/*
 * Shows a license error message and offers to open the license download page. Callers set the text
 * with setErrorMessage and the Licensing instance with setLicensing before showing the form. Load
 * replaces the designer captions with localized text. Shown copies the message into the read-only
 * box, so setting it afterwards has no visible effect.
 */
using System;
using System.Drawing;
using Spell.Security;
using Spell.Properties;

namespace license
{
	public class LicenceInstallDlg : System.Windows.Forms.Form
	{
		private System.Windows.Forms.RichTextBox messageBox;
		private System.Windows.Forms.Button GoBrowserButton;
		private System.Windows.Forms.Button cancelButton;

		private System.ComponentModel.Container components = null;

		private string errorMessage;
		private Licensing licensing;

		public LicenceInstallDlg()
		{
			try
			{
				InitializeComponent();
			}
			catch
			{
				// Disposes the partly built form before rethrowing, so its components are
				// released.
				Dispose();
				throw;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenceInstallDlg));
			this.messageBox = new System.Windows.Forms.RichTextBox();
			this.GoBrowserButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// messageBox
			// 
			this.messageBox.DetectUrls = false;
			this.messageBox.Location = new System.Drawing.Point(-1, 0);
			this.messageBox.Name = "messageBox";
			this.messageBox.ReadOnly = true;
			this.messageBox.Size = new System.Drawing.Size(362, 268);
			this.messageBox.TabIndex = 0;
			this.messageBox.Text = "";
			// 
			// GoBrowserButton
			// 
			this.GoBrowserButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.GoBrowserButton.Location = new System.Drawing.Point(172, 274);
			this.GoBrowserButton.Name = "GoBrowserButton";
			this.GoBrowserButton.Size = new System.Drawing.Size(95, 23);
			this.GoBrowserButton.TabIndex = 1;
			this.GoBrowserButton.Text = "Go to webpage";
			this.GoBrowserButton.UseVisualStyleBackColor = true;
			this.GoBrowserButton.Click += new System.EventHandler(this.GoBrowserButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(273, 274);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.TabIndex = 2;
			this.cancelButton.Text = "Cancel";
			this.cancelButton.UseVisualStyleBackColor = true;
			// 
			// LicenceInstallDlg
			// 
			this.AcceptButton = this.GoBrowserButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(360, 305);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.GoBrowserButton);
			this.Controls.Add(this.messageBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenceInstallDlg";
			this.Text = "Ursa license";
			this.Load += new System.EventHandler(this.LicenceInstallDlg_Load);
			this.Shown += new System.EventHandler(this.LicenceInstallDlg_Shown);
			this.ResumeLayout(false);

		}

		private void setTextConstants()
		{
            StringConstant goBrowserButtonText = GlobalConstants.newStringConstant("/root/console/form/license/goBrowserButtonText", "Go to webpage");
            StringConstant cancelButtonText = GlobalConstants.newStringConstant("/root/console/form/license/cancelButtonText", "Cancel");
            StringConstant licenceForm = GlobalConstants.newStringConstant("/root/console/form/license/formCaptionText", "Ursa license");

            this.GoBrowserButton.Text = goBrowserButtonText.value;
            this.cancelButton.Text = cancelButtonText.value;
            this.Text = licenceForm.value;
		}

		private void LicenceInstallDlg_Load(object sender, EventArgs e)
		{
			this.setTextConstants();
		}

		/// <summary>
		/// The button's DialogResult is OK, so a click also closes the dialog. Without a Licensing
		/// instance it only closes.
		/// </summary>
		private void GoBrowserButton_Click(object sender, EventArgs e)
		{
			if (this.licensing != null)
				licensing.goToDownloadLicensePage();
		}

		private void LicenceInstallDlg_Shown(object sender, EventArgs e)
		{
			this.messageBox.Text = this.errorMessage;
		}

		public void setErrorMessage(string errorMessage)
		{
			this.errorMessage = errorMessage;
		}

		public void setLicensing(Licensing licensing)
		{
			this.licensing = licensing;
		}
	}
}
