namespace Downloader
{
    partial class DownloadForm
    {
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DownloadForm));
            this.progressBarTotal = new System.Windows.Forms.ProgressBar();
            this.CancelButton = new System.Windows.Forms.Button();
            this.FileLabel = new System.Windows.Forms.Label();
            this.PropertiesLabel = new System.Windows.Forms.Label();
            this.progressBarFile = new System.Windows.Forms.ProgressBar();
            this.TotalProgresslabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // progressBarTotal
            // 
            this.progressBarTotal.Location = new System.Drawing.Point(12, 70);
            this.progressBarTotal.Name = "progressBarTotal";
            this.progressBarTotal.Size = new System.Drawing.Size(285, 20);
            this.progressBarTotal.TabIndex = 0;
            // 
            // CancelButton
            // 
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelButton.Image = ((System.Drawing.Image)(resources.GetObject("CancelButton.Image")));
            this.CancelButton.Location = new System.Drawing.Point(303, 21);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(26, 26);
            this.CancelButton.TabIndex = 1;
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // FileLabel
            // 
            this.FileLabel.AutoSize = true;
            this.FileLabel.Location = new System.Drawing.Point(14, 6);
            this.FileLabel.Name = "FileLabel";
            this.FileLabel.Size = new System.Drawing.Size(58, 13);
            this.FileLabel.TabIndex = 2;
            this.FileLabel.Text = "Download:";
            // 
            // PropertiesLabel
            // 
            this.PropertiesLabel.AutoSize = true;
            this.PropertiesLabel.Location = new System.Drawing.Point(12, 95);
            this.PropertiesLabel.Name = "PropertiesLabel";
            this.PropertiesLabel.Size = new System.Drawing.Size(56, 13);
            this.PropertiesLabel.TabIndex = 3;
            this.PropertiesLabel.Text = "Connect...";
            // 
            // progressBarFile
            // 
            this.progressBarFile.Location = new System.Drawing.Point(13, 24);
            this.progressBarFile.Name = "progressBarFile";
            this.progressBarFile.Size = new System.Drawing.Size(284, 20);
            this.progressBarFile.TabIndex = 4;
            // 
            // TotalProgresslabel
            // 
            this.TotalProgresslabel.AutoSize = true;
            this.TotalProgresslabel.Location = new System.Drawing.Point(14, 52);
            this.TotalProgresslabel.Name = "TotalProgresslabel";
            this.TotalProgresslabel.Size = new System.Drawing.Size(78, 13);
            this.TotalProgresslabel.TabIndex = 5;
            this.TotalProgresslabel.Text = "Total Progress:";
            // 
            // DownloadForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(339, 117);
            this.Controls.Add(this.TotalProgresslabel);
            this.Controls.Add(this.progressBarFile);
            this.Controls.Add(this.PropertiesLabel);
            this.Controls.Add(this.FileLabel);
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.progressBarTotal);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "DownloadForm";
            this.Text = "DownloadForm";
            this.Load += new System.EventHandler(this.DownloadForm_Load);
            this.Shown += new System.EventHandler(this.DownloadForm_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DownloadForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ProgressBar progressBarTotal;
        private System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.Label FileLabel;
        private System.Windows.Forms.Label PropertiesLabel;
        private System.Windows.Forms.ProgressBar progressBarFile;
        private System.Windows.Forms.Label TotalProgresslabel;
    }
}
