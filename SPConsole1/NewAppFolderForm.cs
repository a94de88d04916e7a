/*
 * Lists the subkey names found under the machine-wide Uninstall registry key as checkable items.
 * InitializeComponent builds the group box and its list and hooks the Load handler, so the list is
 * filled only when the form first loads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace SPConsole1
{
    public class NewAppFolderForm : System.Windows.Forms.Form
    {
        private System.Windows.Forms.GroupBox installedAppsGroupBox;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;

        /// <summary>
        /// If InitializeComponent throws, the partly built form is disposed before the exception is
        /// rethrown.
        /// </summary>
        public NewAppFolderForm()
        {
            //
            // Required for Windows Form Designer support
            //
            try
            {
                InitializeComponent();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// The finally makes sure base disposal runs even if disposing components throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }



        /// <summary>
        /// Layout is suspended on both the group box and the form while they are configured, then
        /// resumed without forcing an immediate layout pass.
        /// </summary>
        private void InitializeComponent()
        {
            this.installedAppsGroupBox = new System.Windows.Forms.GroupBox();
            this.checkedListBox1 = new System.Windows.Forms.CheckedListBox();
            this.installedAppsGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // installedAppsGroupBox
            // 
            this.installedAppsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.installedAppsGroupBox.Controls.Add(this.checkedListBox1);
            this.installedAppsGroupBox.Location = new System.Drawing.Point(1, 1);
            this.installedAppsGroupBox.Name = "installedAppsGroupBox";
            this.installedAppsGroupBox.Size = new System.Drawing.Size(282, 249);
            this.installedAppsGroupBox.TabIndex = 0;
            this.installedAppsGroupBox.TabStop = false;
            this.installedAppsGroupBox.Text = "Detected installed applications";
            // 
            // checkedListBox1
            // 
            this.checkedListBox1.FormattingEnabled = true;
            this.checkedListBox1.Location = new System.Drawing.Point(0, 19);
            this.checkedListBox1.Name = "checkedListBox1";
            this.checkedListBox1.Size = new System.Drawing.Size(282, 94);
            this.checkedListBox1.TabIndex = 0;
            // 
            // NewAppFolderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 262);
            this.Controls.Add(this.installedAppsGroupBox);
            this.Name = "NewAppFolderForm";
            this.Text = "NewAppFolderForm";
            this.Load += new System.EventHandler(this.NewAppFolderForm_Load);
            this.installedAppsGroupBox.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Fills the list with the subkey names under Uninstall. These are key names and not
        /// necessarily display names.
        /// </summary>
        private void NewAppFolderForm_Load(object sender, EventArgs e)
        {
            string[] sKeyNames;
            String installedAppsKeyName = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

            // OpenSubKey opens the key read-only, which is enough for enumerating its subkeys.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(installedAppsKeyName);
            sKeyNames = regKey.GetSubKeyNames();
            // The names are already in the array, so the key handle can be released before the
            // list is filled.
            regKey.Close();
            // The items are appended in the order GetSubKeyNames returned them, and the list is
            // not cleared first.
            checkedListBox1.Items.AddRange(sKeyNames);


        }
    }
    
}
