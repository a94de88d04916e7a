/*
 * A tray-resident settings window that acts as the front end for a ConsoleMan. The caller builds
 * the form and calls setConsoleMan before it loads; Load then starts it minimized,
 * LoadFormControls applies localized text and, with a valid license, fills the language,
 * autostart, dictionary and tray state, and Shown hides it. User edits set change flags and enable
 * Apply, which pushes the changed settings to ConsoleMan and saves them. Closing from the title
 * bar only hides the window; the tray Exit item lets the close go through, and FormClosed then
 * calls destroy. ConsoleMan events reopen the window on a given tab, reload it after a license
 * change, or show tray balloon tips.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Spell.Dictionaries; // InstalledDictionaries
using Spell.Console;
using Spell.Properties;
using Spell.Security;

namespace SPConsole1
{
  public partial class Form1 : Form
  {
    private System.Windows.Forms.TabControl tabControl1;
    private System.Windows.Forms.TabPage generalTabPage;
    private System.Windows.Forms.TabPage dictionariesTabPage;
    private System.Windows.Forms.TabPage licensingTabPage;
    private System.Windows.Forms.Button ApplyButton;
    private System.Windows.Forms.NotifyIcon notifyIcon1;
    private System.Windows.Forms.ContextMenuStrip TrayContextMenu;
    private System.Windows.Forms.ToolStripMenuItem TrayExitMenuItem;
    private System.Windows.Forms.ToolStripMenuItem TrayShowMenuItem;
    private System.Windows.Forms.ToolStripMenuItem TrayHideMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

    private System.Windows.Forms.GroupBox autoRunGroupBox;
    private System.Windows.Forms.CheckBox autoRunCheckBox;
    private System.Windows.Forms.Label licenseStatusLabel;
    private System.Windows.Forms.Button licenseEnterActCodeButton;
    private System.Windows.Forms.Button licenseByeButton;
    private System.Windows.Forms.Button add_removeDictionaryButton;
    private System.Windows.Forms.GroupBox languagesGroupBox;
    /// <summary>
    /// A scratch page with three text boxes. LoadFormControls removes it from tabControl1, so it is
    /// visible only when the form loads without a ConsoleMan.
    /// </summary>
    private System.Windows.Forms.TabPage tabPageTemp;
    private System.Windows.Forms.TextBox textBox1;
    private System.Windows.Forms.RichTextBox richTextBox2;
    private System.Windows.Forms.RichTextBox richTextBox1;
    private System.Windows.Forms.ComboBox languagesComboBox;
    private System.Windows.Forms.ImageList imageList16;
    private System.Windows.Forms.ToolStripMenuItem TrayHelpMenuItem;
    private System.Windows.Forms.ToolStripMenuItem TrayAboutMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.TabPage aboutTabPage;
    private System.Windows.Forms.PictureBox pictureBox1;
    private System.Windows.Forms.RichTextBox aboutRichTextBox;
    private System.Windows.Forms.BindingSource appPathSource;
    private System.Windows.Forms.ToolStripMenuItem TrayEnableMenuItem;
    private System.Windows.Forms.ToolStripMenuItem TrayDisableMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
    /// <summary>
    /// Owns imageList16, appPathSource, notifyIcon1 and TrayContextMenu, which are all created with
    /// this container in InitializeComponent.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Null until setConsoleMan. Every handler except Form1_Load uses it without a null check.
    /// </summary>
    private ConsoleMan consoleMan;
    /// <summary>
    /// Set by languagesComboBox_SelectedIndexChanged and read by ApplyButton_Click to decide
    /// whether to push the combo box choice to ConsoleMan.
    /// </summary>
    private bool stLanguages_Changed;
    /// <summary>
    /// Set by autoRunCheckBox_CheckedChanged. ApplyButton_Click writes the registry only when it is
    /// true.
    /// </summary>
    private bool stAutorun_Changed;
    /// <summary>
    /// Set true only by the tray Exit item. It is the one way a user-initiated close gets past
    /// Form1_FormClosing.
    /// </summary>
    private bool closeForm;
    /// <summary>
    /// Fetched again from consoleMan on each licensed LoadFormControls and placed on the
    /// Dictionaries tab.
    /// </summary>
    private InstalledDictionaries installedDicsControl;

    public Form1()
    {
      try
      {
        InitializeComponent();
        consoleMan = null;
      }
      catch
      {
        // Releases whatever InitializeComponent had already created, such as the tray icon, before
        // the exception reaches the caller.
        Dispose();
        throw;
      }
    }

    protected override void Dispose(bool disposing)
    {
		
      try 
      {
	  
		// components owns the non-visual parts. Mono ignores the container given to the
		// NotifyIcon, so notifyIcon1 is disposed on its own, which removes the tray icon.
		if (disposing)
			if (components != null)
				components.Dispose();
		if (disposing && notifyIcon1 != null)
			notifyIcon1.Dispose();
				
	  }
	  finally
      {
		// Runs in finally so the form's own controls and handle are released even if disposing
		// components or the tray icon throws.
		base.Dispose(disposing);
	  }

    }

    /// <summary>
    /// Builds the layout and wires every event handler used below. Its English texts are defaults
    /// that setTextConstants overwrites. Dictionaries is added first, so SelectedIndex 0 opens on
    /// that tab. notifyIcon1 becomes visible here, as soon as the form is constructed.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.dictionariesTabPage = new System.Windows.Forms.TabPage();
      this.add_removeDictionaryButton = new System.Windows.Forms.Button();
      this.imageList16 = new System.Windows.Forms.ImageList(this.components);
      this.generalTabPage = new System.Windows.Forms.TabPage();
      this.languagesGroupBox = new System.Windows.Forms.GroupBox();
      this.languagesComboBox = new System.Windows.Forms.ComboBox();
      this.autoRunGroupBox = new System.Windows.Forms.GroupBox();
      this.autoRunCheckBox = new System.Windows.Forms.CheckBox();
      this.ApplyButton = new System.Windows.Forms.Button();
      this.licensingTabPage = new System.Windows.Forms.TabPage();
      this.licenseEnterActCodeButton = new System.Windows.Forms.Button();
      this.licenseByeButton = new System.Windows.Forms.Button();
      this.licenseStatusLabel = new System.Windows.Forms.Label();
      this.aboutTabPage = new System.Windows.Forms.TabPage();
      this.aboutRichTextBox = new System.Windows.Forms.RichTextBox();
      this.pictureBox1 = new System.Windows.Forms.PictureBox();
      this.tabPageTemp = new System.Windows.Forms.TabPage();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.richTextBox2 = new System.Windows.Forms.RichTextBox();
      this.richTextBox1 = new System.Windows.Forms.RichTextBox();
      this.appPathSource = new System.Windows.Forms.BindingSource(this.components);
      this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
      this.TrayContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.TrayShowMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.TrayHideMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.TrayEnableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.TrayDisableMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.TrayHelpMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.TrayAboutMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this.TrayExitMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.tabControl1.SuspendLayout();
      this.dictionariesTabPage.SuspendLayout();
      this.generalTabPage.SuspendLayout();
      this.languagesGroupBox.SuspendLayout();
      this.autoRunGroupBox.SuspendLayout();
      this.licensingTabPage.SuspendLayout();
      this.aboutTabPage.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
      this.tabPageTemp.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.appPathSource)).BeginInit();
      this.TrayContextMenu.SuspendLayout();
      this.SuspendLayout();
      // 
      // tabControl1
      // 
      this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl1.Controls.Add(this.dictionariesTabPage);
      this.tabControl1.Controls.Add(this.generalTabPage);
      this.tabControl1.Controls.Add(this.licensingTabPage);
      this.tabControl1.Controls.Add(this.aboutTabPage);
      this.tabControl1.Controls.Add(this.tabPageTemp);
      this.tabControl1.ImageList = this.imageList16;
      this.tabControl1.Location = new System.Drawing.Point(0, 0);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(353, 289);
      this.tabControl1.TabIndex = 0;
      // 
      // dictionariesTabPage
      // 
      this.dictionariesTabPage.Controls.Add(this.add_removeDictionaryButton);
      this.dictionariesTabPage.ImageIndex = 0;
      this.dictionariesTabPage.Location = new System.Drawing.Point(4, 23);
      this.dictionariesTabPage.Name = "dictionariesTabPage";
      this.dictionariesTabPage.Size = new System.Drawing.Size(345, 262);
      this.dictionariesTabPage.TabIndex = 2;
      this.dictionariesTabPage.Text = "Dictionaries";
      this.dictionariesTabPage.UseVisualStyleBackColor = true;
      // 
      // add_removeDictionaryButton
      // 
      this.add_removeDictionaryButton.ImageIndex = 3;
      this.add_removeDictionaryButton.ImageList = this.imageList16;
      this.add_removeDictionaryButton.Location = new System.Drawing.Point(220, 5);
      this.add_removeDictionaryButton.Name = "add_removeDictionaryButton";
      this.add_removeDictionaryButton.Size = new System.Drawing.Size(121, 43);
      this.add_removeDictionaryButton.TabIndex = 0;
      this.add_removeDictionaryButton.Text = "Add/Remove dictionary";
      this.add_removeDictionaryButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.add_removeDictionaryButton.UseCompatibleTextRendering = true;
      this.add_removeDictionaryButton.UseVisualStyleBackColor = true;
      this.add_removeDictionaryButton.Click += new System.EventHandler(this.add_removeDictionaryButton_Click);
      // 
      // imageList16
      // 
      this.imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList16.ImageStream")));
      this.imageList16.TransparentColor = System.Drawing.Color.Transparent;
      this.imageList16.Images.SetKeyName(0, "Dictionary-icon.png");
      this.imageList16.Images.SetKeyName(1, "Gear-icon.png");
      this.imageList16.Images.SetKeyName(2, "Key-icon16.png");
      this.imageList16.Images.SetKeyName(3, "configure-icon16.png");
      this.imageList16.Images.SetKeyName(4, "bt-down-icon16.png");
      this.imageList16.Images.SetKeyName(5, "Stop-bickering-like-spoiled-little-kids-I-suggest-you-act-like-spoiled-adults-and-settle-this-in-court-icon16.png");
      this.imageList16.Images.SetKeyName(6, "accept-icon16.png");
      this.imageList16.Images.SetKeyName(7, "about-icon16.png");
      this.imageList16.Images.SetKeyName(8, "start-icon-16.png");
      this.imageList16.Images.SetKeyName(9, "Stop-Pressed-icon-16.png");
      // 
      // generalTabPage
      // 
      this.generalTabPage.Controls.Add(this.languagesGroupBox);
      this.generalTabPage.Controls.Add(this.autoRunGroupBox);
      this.generalTabPage.Controls.Add(this.ApplyButton);
      this.generalTabPage.ImageIndex = 1;
      this.generalTabPage.Location = new System.Drawing.Point(4, 23);
      this.generalTabPage.Name = "generalTabPage";
      this.generalTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.generalTabPage.Size = new System.Drawing.Size(345, 262);
      this.generalTabPage.TabIndex = 0;
      this.generalTabPage.Text = "General";
      this.generalTabPage.UseVisualStyleBackColor = true;
      // 
      // languagesGroupBox
      // 
      this.languagesGroupBox.Controls.Add(this.languagesComboBox);
      this.languagesGroupBox.Location = new System.Drawing.Point(3, 64);
      this.languagesGroupBox.Name = "languagesGroupBox";
      this.languagesGroupBox.Size = new System.Drawing.Size(335, 53);
      this.languagesGroupBox.TabIndex = 3;
      this.languagesGroupBox.TabStop = false;
      this.languagesGroupBox.Text = "Languages";
      // 
      // languagesComboBox
      // 
      this.languagesComboBox.FormattingEnabled = true;
      this.languagesComboBox.Location = new System.Drawing.Point(10, 20);
      this.languagesComboBox.Name = "languagesComboBox";
      this.languagesComboBox.Size = new System.Drawing.Size(140, 21);
      this.languagesComboBox.TabIndex = 0;
      this.languagesComboBox.SelectedIndexChanged += new System.EventHandler(this.languagesComboBox_SelectedIndexChanged);
      // 
      // autoRunGroupBox
      // 
      this.autoRunGroupBox.Controls.Add(this.autoRunCheckBox);
      this.autoRunGroupBox.Location = new System.Drawing.Point(3, 6);
      this.autoRunGroupBox.Name = "autoRunGroupBox";
      this.autoRunGroupBox.Size = new System.Drawing.Size(335, 52);
      this.autoRunGroupBox.TabIndex = 2;
      this.autoRunGroupBox.TabStop = false;
      this.autoRunGroupBox.Text = "Program startup";
      // 
      // autoRunCheckBox
      // 
      this.autoRunCheckBox.AutoSize = true;
      this.autoRunCheckBox.Location = new System.Drawing.Point(11, 19);
      this.autoRunCheckBox.Name = "autoRunCheckBox";
      this.autoRunCheckBox.Size = new System.Drawing.Size(68, 17);
      this.autoRunCheckBox.TabIndex = 0;
      this.autoRunCheckBox.Text = "Autostart";
      this.autoRunCheckBox.UseVisualStyleBackColor = true;
      this.autoRunCheckBox.CheckedChanged += new System.EventHandler(this.autoRunCheckBox_CheckedChanged);
      // 
      // ApplyButton
      // 
      this.ApplyButton.Enabled = false;
      this.ApplyButton.ImageIndex = 6;
      this.ApplyButton.ImageList = this.imageList16;
      this.ApplyButton.Location = new System.Drawing.Point(243, 225);
      this.ApplyButton.Name = "ApplyButton";
      this.ApplyButton.Size = new System.Drawing.Size(95, 31);
      this.ApplyButton.TabIndex = 1;
      this.ApplyButton.Text = "Apply";
      this.ApplyButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.ApplyButton.UseCompatibleTextRendering = true;
      this.ApplyButton.UseVisualStyleBackColor = true;
      this.ApplyButton.Click += new System.EventHandler(this.ApplyButton_Click);
      // 
      // licensingTabPage
      // 
      this.licensingTabPage.Controls.Add(this.licenseEnterActCodeButton);
      this.licensingTabPage.Controls.Add(this.licenseByeButton);
      this.licensingTabPage.Controls.Add(this.licenseStatusLabel);
      this.licensingTabPage.ImageIndex = 2;
      this.licensingTabPage.Location = new System.Drawing.Point(4, 23);
      this.licensingTabPage.Name = "licensingTabPage";
      this.licensingTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.licensingTabPage.Size = new System.Drawing.Size(345, 262);
      this.licensingTabPage.TabIndex = 1;
      this.licensingTabPage.Text = "Licensing";
      this.licensingTabPage.UseVisualStyleBackColor = true;
      // 
      // licenseEnterActCodeButton
      // 
      this.licenseEnterActCodeButton.ImageKey = "Stop-bickering-like-spoiled-little-kids-I-suggest-you-act-like-spoiled-adults-and-" +
          "settle-this-in-court-icon16.png";
      this.licenseEnterActCodeButton.ImageList = this.imageList16;
      this.licenseEnterActCodeButton.Location = new System.Drawing.Point(181, 54);
      this.licenseEnterActCodeButton.Name = "licenseEnterActCodeButton";
      this.licenseEnterActCodeButton.Size = new System.Drawing.Size(148, 39);
      this.licenseEnterActCodeButton.TabIndex = 2;
      this.licenseEnterActCodeButton.Text = "Enter Activation Code...";
      this.licenseEnterActCodeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.licenseEnterActCodeButton.UseCompatibleTextRendering = true;
      this.licenseEnterActCodeButton.UseVisualStyleBackColor = true;
      this.licenseEnterActCodeButton.Click += new System.EventHandler(this.licenseEnterActCodeButton_Click);
      // 
      // licenseByeButton
      // 
      this.licenseByeButton.ImageKey = "bt-down-icon16.png";
      this.licenseByeButton.ImageList = this.imageList16;
      this.licenseByeButton.Location = new System.Drawing.Point(12, 54);
      this.licenseByeButton.Name = "licenseByeButton";
      this.licenseByeButton.Size = new System.Drawing.Size(149, 39);
      this.licenseByeButton.TabIndex = 1;
      this.licenseByeButton.Text = "Get activation code...";
      this.licenseByeButton.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageBeforeText;
      this.licenseByeButton.UseCompatibleTextRendering = true;
      this.licenseByeButton.UseVisualStyleBackColor = true;
      this.licenseByeButton.Click += new System.EventHandler(this.licenseByeButton_Click);
      // 
      // licenseStatusLabel
      // 
      this.licenseStatusLabel.AutoSize = true;
      this.licenseStatusLabel.Location = new System.Drawing.Point(20, 14);
      this.licenseStatusLabel.Name = "licenseStatusLabel";
      this.licenseStatusLabel.Size = new System.Drawing.Size(85, 13);
      this.licenseStatusLabel.TabIndex = 0;
      this.licenseStatusLabel.Text = "Installed license:";
      // 
      // aboutTabPage
      // 
      this.aboutTabPage.Controls.Add(this.aboutRichTextBox);
      this.aboutTabPage.Controls.Add(this.pictureBox1);
      this.aboutTabPage.ImageKey = "about-icon16.png";
      this.aboutTabPage.Location = new System.Drawing.Point(4, 23);
      this.aboutTabPage.Name = "aboutTabPage";
      this.aboutTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.aboutTabPage.Size = new System.Drawing.Size(345, 262);
      this.aboutTabPage.TabIndex = 4;
      this.aboutTabPage.Text = "About";
      this.aboutTabPage.UseVisualStyleBackColor = true;
      // 
      // aboutRichTextBox
      // 
      this.aboutRichTextBox.BackColor = System.Drawing.Color.White;
      this.aboutRichTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.aboutRichTextBox.Location = new System.Drawing.Point(52, 103);
      this.aboutRichTextBox.Name = "aboutRichTextBox";
      this.aboutRichTextBox.ReadOnly = true;
      this.aboutRichTextBox.Size = new System.Drawing.Size(274, 65);
      this.aboutRichTextBox.TabIndex = 2;
      this.aboutRichTextBox.Text = "Version: x.x \nWeb Site: http://product-site.example\nLicensing Information: http://product-site.example" +
          "/licensing";
      this.aboutRichTextBox.LinkClicked += new System.Windows.Forms.LinkClickedEventHandler(this.aboutRichTextBox_LinkClicked);
      // 
      // pictureBox1
      // 
      this.pictureBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
      this.pictureBox1.Location = new System.Drawing.Point(0, 0);
      this.pictureBox1.Name = "pictureBox1";
      this.pictureBox1.Size = new System.Drawing.Size(349, 266);
      this.pictureBox1.TabIndex = 0;
      this.pictureBox1.TabStop = false;
      // 
      // tabPageTemp
      // 
      this.tabPageTemp.Controls.Add(this.textBox1);
      this.tabPageTemp.Controls.Add(this.richTextBox2);
      this.tabPageTemp.Controls.Add(this.richTextBox1);
      this.tabPageTemp.Location = new System.Drawing.Point(4, 23);
      this.tabPageTemp.Name = "tabPageTemp";
      this.tabPageTemp.Padding = new System.Windows.Forms.Padding(3);
      this.tabPageTemp.Size = new System.Drawing.Size(345, 262);
      this.tabPageTemp.TabIndex = 3;
      this.tabPageTemp.Text = "TEMP";
      this.tabPageTemp.UseVisualStyleBackColor = true;
      // 
      // textBox1
      // 
      this.textBox1.Location = new System.Drawing.Point(9, 136);
      this.textBox1.Multiline = true;
      this.textBox1.Name = "textBox1";
      this.textBox1.Size = new System.Drawing.Size(158, 126);
      this.textBox1.TabIndex = 2;
      // 
      // richTextBox2
      // 
      this.richTextBox2.Location = new System.Drawing.Point(220, 13);
      this.richTextBox2.Name = "richTextBox2";
      this.richTextBox2.Size = new System.Drawing.Size(216, 100);
      this.richTextBox2.TabIndex = 1;
      this.richTextBox2.Text = "";
      // 
      // richTextBox1
      // 
      this.richTextBox1.Location = new System.Drawing.Point(9, 12);
      this.richTextBox1.Name = "richTextBox1";
      this.richTextBox1.Size = new System.Drawing.Size(188, 102);
      this.richTextBox1.TabIndex = 0;
      this.richTextBox1.Text = "";
      // 
      // notifyIcon1
      // 
      this.notifyIcon1.ContextMenuStrip = this.TrayContextMenu;
      this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
      this.notifyIcon1.Text = "Ursa spell checker";
      this.notifyIcon1.Visible = true;
      this.notifyIcon1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.notifyIcon1_MouseClick);
      // 
      // TrayContextMenu
      // 
      this.TrayContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TrayShowMenuItem,
            this.TrayHideMenuItem,
            this.toolStripSeparator1,
            this.TrayEnableMenuItem,
            this.TrayDisableMenuItem,
            this.toolStripSeparator2,
            this.TrayHelpMenuItem,
            this.TrayAboutMenuItem,
            this.toolStripSeparator3,
            this.TrayExitMenuItem});
      this.TrayContextMenu.Name = "TrayContextMenu";
      this.TrayContextMenu.Size = new System.Drawing.Size(113, 176);
      // 
      // TrayShowMenuItem
      // 
      this.TrayShowMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("TrayShowMenuItem.Image")));
      this.TrayShowMenuItem.Name = "TrayShowMenuItem";
      this.TrayShowMenuItem.Size = new System.Drawing.Size(112, 22);
      this.TrayShowMenuItem.Text = "Show";
      this.TrayShowMenuItem.Click += new System.EventHandler(this.TrayShowMenuItem_Click);
      // 
      // TrayHideMenuItem
      // 
      this.TrayHideMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("TrayHideMenuItem.Image")));
      this.TrayHideMenuItem.Name = "TrayHideMenuItem";
      this.TrayHideMenuItem.Size = new System.Drawing.Size(112, 22);
      this.TrayHideMenuItem.Text = "Hide";
      this.TrayHideMenuItem.Click += new System.EventHandler(this.TrayHideMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(109, 6);
      // 
      // TrayEnableMenuItem
      // 
      this.TrayEnableMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("TrayEnableMenuItem.Image")));
      this.TrayEnableMenuItem.Name = "TrayEnableMenuItem";
      this.TrayEnableMenuItem.Size = new System.Drawing.Size(112, 22);
      this.TrayEnableMenuItem.Text = "Enable";
      this.TrayEnableMenuItem.Click += new System.EventHandler(this.TrayEnableMenuItem_Click);
      // 
      // TrayDisableMenuItem
      // 
      this.TrayDisableMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("TrayDisableMenuItem.Image")));
      this.TrayDisableMenuItem.Name = "TrayDisableMenuItem";
      this.TrayDisableMenuItem.Size = new System.Drawing.Size(112, 22);
      this.TrayDisableMenuItem.Text = "Disable";
      this.TrayDisableMenuItem.Click += new System.EventHandler(this.TrayDisableMenuItem_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(109, 6);
      // 
      // TrayHelpMenuItem
      // 
      this.TrayHelpMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("TrayHelpMenuItem.Image")));
      this.TrayHelpMenuItem.Name = "TrayHelpMenuItem";
      this.TrayHelpMenuItem.Size = new System.Drawing.Size(112, 22);
      this.TrayHelpMenuItem.Text = "Help";
      this.TrayHelpMenuItem.Click += new System.EventHandler(this.TrayHelpMenuItem_Click);
      // 
      // TrayAboutMenuItem
      // 
      this.TrayAboutMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("TrayAboutMenuItem.Image")));
      this.TrayAboutMenuItem.Name = "TrayAboutMenuItem";
      this.TrayAboutMenuItem.Size = new System.Drawing.Size(112, 22);
      this.TrayAboutMenuItem.Text = "About";
      this.TrayAboutMenuItem.Click += new System.EventHandler(this.TrayAboutMenuItem_Click);
      // 
      // toolStripSeparator3
      // 
      this.toolStripSeparator3.Name = "toolStripSeparator3";
      this.toolStripSeparator3.Size = new System.Drawing.Size(109, 6);
      // 
      // TrayExitMenuItem
      // 
      this.TrayExitMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("TrayExitMenuItem.Image")));
      this.TrayExitMenuItem.Name = "TrayExitMenuItem";
      this.TrayExitMenuItem.Size = new System.Drawing.Size(112, 22);
      this.TrayExitMenuItem.Text = "Exit";
      this.TrayExitMenuItem.Click += new System.EventHandler(this.TrayExitMenuItem_Click);
      // 
      // Form1
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(352, 286);
      this.Controls.Add(this.tabControl1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.Name = "Form1";
      this.Text = "Ursa spell checker console";
      this.Load += new System.EventHandler(this.Form1_Load);
      this.Shown += new System.EventHandler(this.Form1_Shown);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
      this.tabControl1.ResumeLayout(false);
      this.dictionariesTabPage.ResumeLayout(false);
      this.generalTabPage.ResumeLayout(false);
      this.languagesGroupBox.ResumeLayout(false);
      this.autoRunGroupBox.ResumeLayout(false);
      this.autoRunGroupBox.PerformLayout();
      this.licensingTabPage.ResumeLayout(false);
      this.licensingTabPage.PerformLayout();
      this.aboutTabPage.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
      this.tabPageTemp.ResumeLayout(false);
      this.tabPageTemp.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.appPathSource)).EndInit();
      this.TrayContextMenu.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    private void Form1_Load(object sender, EventArgs e)
    {
      // Without a ConsoleMan the window stays visible and untranslated, and no tray-state or
      // license-dependent setup happens.
      if (consoleMan == null)
        return;

      // Resets the exit flag so only a later tray Exit can turn a user close into a real close.
      closeForm = false;
      // Starting minimized and out of the taskbar, then hiding in Form1_Shown, keeps startup to
      // the tray icon with no window flash.
      this.WindowState = FormWindowState.Minimized;
      this.ShowInTaskbar = false;

      LoadFormControls();

    }

    /// <summary>
    /// Called from Form1_Load and again from onLicenseChanged. All of its work must tolerate
    /// running more than once on the same form.
    /// </summary>
    private void LoadFormControls()
    {
      // Removing a page that is no longer in the collection does nothing, so repeated calls from
      // onLicenseChanged are harmless.
      tabControl1.TabPages.Remove(tabPageTemp);

      setTextConstants();

      // Only LicenseStatus.Valid counts. Any other status skips the whole settings block below.
      bool licensed = (consoleMan.licenseInfo.licenseStatus == LicenseStatus.Valid);

      // When the license is not Licensed, the language, autostart, dictionary and tray
      // enable/disable controls keep their designer defaults, and Apply stays disabled.
      if (licensed)
      {
        stAutorun_Changed = false;
        stAutorun_Changed = false;
        // Filling the combo box and setting Checked fire the change handlers, which set the change
        // flags and enable Apply.
        consoleMan.loadLanguages(languagesComboBox);
        // Only a registry value of 1 counts as autostart on; any other value shows it off.
        autoRunCheckBox.Checked = (consoleMan.getAutoStartFromRegistry() == 1);

        installedDicsControl = consoleMan.getInstalledDictionariesControl();
        // Loads the control's own localized strings before it becomes visible on the tab.
        installedDicsControl.loadStringConstants();
        // Setting Parent is what places the dictionaries control onto the Dictionaries tab.
        installedDicsControl.Parent = dictionariesTabPage;

        // Undoes the enableApply calls triggered by the programmatic loads above, so Apply lights
        // up only after a user edit.
        ApplyButton.Enabled = false;

        // Exactly one of Enable/Disable is clickable, mirroring the current spelling state.
        TrayEnableMenuItem.Enabled = (!consoleMan.getIsSpellingEnabled());
        TrayDisableMenuItem.Enabled = (consoleMan.getIsSpellingEnabled());
      }

    }

    private void Form1_Shown(object sender, EventArgs e)
    {
      // Form1_Shown runs after the first display, so hiding here is what leaves only the tray icon
      // visible.
      this.Visible = false;
    }

    /// <summary>
    /// Requires setConsoleMan to have run. If consoleMan is null here, the destroy call throws.
    /// </summary>
    private void Form1_FormClosed(object sender, FormClosedEventArgs e)
    {
      // Runs only for closes that were not cancelled, so hiding the window never tears consoleMan
      // down.
      consoleMan.destroy();
    }

    /// <summary>
    /// Decides between hiding and really closing. A user close is cancelled unless closeForm is
    /// set, while system-driven closes always proceed.
    /// </summary>
    private void Form1_FormClosing(object sender, FormClosingEventArgs e)
    {

      // Only the user's close (title-bar X, Alt+F4) is turned into a hide. Closes from Windows
      // shutdown, Application.Exit or the task manager pass through, so the process can end.
      if (e.CloseReason != CloseReason.UserClosing)
        return;

      // Set only by the tray Exit item. It lets a user close actually close the form.
      if (closeForm)
        return;

      // Cancelling keeps the form and consoleMan alive; FormClosed, and with it destroy, then
      // never runs.
      e.Cancel = true;
      // Hides the window on the same path as the tray Hide item, so consoleMan and the tray icon
      // keep running.
      hideWindow();
    }

    /// <summary>
    /// The single place that enables Apply. Both change handlers call it, and ApplyButton_Click and
    /// LoadFormControls disable it again.
    /// </summary>
    private void enableApply()
    {
      ApplyButton.Enabled = true;
    }

    #region others

    /// <summary>
    /// Must be called before the form loads. Form1_Load does nothing while consoleMan is null, so
    /// the window would then open normally with designer defaults.
    /// </summary>
    public void setConsoleMan(ConsoleMan aConsoleMan)
    {
      consoleMan = aConsoleMan;


      // Applies the current license info at once, before any OnLicenseChanged event can arrive.
      setInstalledLicense(consoleMan.licenseInfo);

      // Handlers are added on every call, so calling this twice makes each event fire its handler
      // twice.
      consoleMan.OnShowSettings += new spell.messaging.SimpleEvent(onShowSettings);
      consoleMan.OnShowLangSettings += new spell.messaging.SimpleEvent(onShowLangSettings);
      consoleMan.OnLicenseChanged += new spell.messaging.SimpleEvent(onLicenseChanged);
      // Balloon requests carry timeout, title, text and icon, which onShowBalloonTip passes
      // unchanged to notifyIcon1.
      consoleMan.OnShowBalloonTip += new ShowBalloonTipEvent(onShowBalloonTip);
    }


    /// <summary>
    /// Also fires when loadLanguages fills the combo box. LoadFormControls then disables Apply
    /// again, but the flag stays set.
    /// </summary>
    private void languagesComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      stLanguages_Changed = true;
      enableApply();
    }

    /// <summary>
    /// Each newStringConstant pairs a key path with a default string, and its value replaces the
    /// designer text of one control, tray item or the window title.
    /// </summary>
    private void setTextConstants()
    {
      StringConstant strGeneralTabPage = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/generalTabPageText", "General");
      StringConstant strLanguagesGroupBox = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/languagesGroupBoxText", "Languages");
      StringConstant strAutoRunGroupBox = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/autoRunGroupBoxText", "Program startup");
      StringConstant strAutoRunCheckBox = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/autoRunCheckBoxText", "Autostart");

      StringConstant strApplyButton = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/ApplyButtonText", "Apply");
      StringConstant strTabDicrionaries = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/dictionariesTabPageText", "Dictionaries");

      StringConstant strAddRemoveDictionariesButton = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/add_removeDictionaryButtonText", "Add/Remove dictionary");

      StringConstant strLicensingPage = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/licensingTabPageText", "Licensing");
      StringConstant strEnterActCodeButton = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/licenseEnterActCodeButtonText", "Enter Activation Code...");
      StringConstant strbyeButton = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/licenseByeButtonText", "Bye...");
      StringConstant strNotifyIcon = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/notifyIcon1Text", "Ursa spell checker");

      StringConstant strTrayEnable = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/TrayEnableMenuItemText", "Enable");
      StringConstant strTrayDisable = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/TrayDisableMenuItemText", "Disable");

      StringConstant strTrayShow = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/TrayShowMenuItemText", "Show");
      StringConstant strTrayHide = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/TrayHideMenuItemText", "Hide");
      StringConstant strTrayHelp = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/TrayHelpMenuItem", "Help");
      StringConstant strTrayAbout = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/TrayAboutMenuItem", "About");
      StringConstant strTrayExit = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/TrayExitMenuItemText", "Exit");

      StringConstant strThisText = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/thisText", "Ursa spell checker console");

      // All assignments come after every lookup, so the controls change together.
      generalTabPage.Text = strGeneralTabPage.value;
      languagesGroupBox.Text = strLanguagesGroupBox.value;
      autoRunGroupBox.Text = strAutoRunGroupBox.value;
      autoRunCheckBox.Text = strAutoRunCheckBox.value;
      ApplyButton.Text = strApplyButton.value;
      dictionariesTabPage.Text = strTabDicrionaries.value;
      add_removeDictionaryButton.Text = strAddRemoveDictionariesButton.value;

      licensingTabPage.Text = strLicensingPage.value;
      licenseEnterActCodeButton.Text = strEnterActCodeButton.value;
      licenseByeButton.Text = strbyeButton.value;
      notifyIcon1.Text = strNotifyIcon.value;

      TrayEnableMenuItem.Text = strTrayEnable.value;
      TrayDisableMenuItem.Text = strTrayDisable.value;

      TrayShowMenuItem.Text = strTrayShow.value;
      TrayHideMenuItem.Text = strTrayHide.value;
      TrayHelpMenuItem.Text = strTrayHelp.value;
      TrayAboutMenuItem.Text = strTrayAbout.value;
      TrayExitMenuItem.Text = strTrayExit.value;

      this.Text = strThisText.value;

      // {0} in this text receives Licensing.UrsaVersion in the string.Format call below.
      StringConstant strAbout = Spell.Properties.GlobalConstants.newStringConstant("/root/console/About/EditText", "Version: {0} \nWeb Site: http://product-site.example \nLicensing Information: http://product-site.example/licensing \nTo send comments and report bugs use support forum at http://product-site.example/forum");
      StringConstant strAboutTab = Spell.Properties.GlobalConstants.newStringConstant("/root/console/form/aboutTabPageText", "About");
      aboutTabPage.Text = strAboutTab.value;
      // The localized About text must keep a {0} placeholder for the version. Any other unescaped
      // brace makes string.Format throw FormatException.
      aboutRichTextBox.Text = string.Format(strAbout.value, Licensing.UrsaVersion);

    }

    private void autoRunCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      stAutorun_Changed = true;
      enableApply();
    }

    /// <summary>
    /// Only settings whose flags are set reach ConsoleMan, followed by a configuration save.
    /// </summary>
    private void ApplyButton_Click(object sender, EventArgs e)
    {
      // Apply stays disabled until the next edit fires a change handler.
      ApplyButton.Enabled = false;

      // ConsoleMan reads the language from the combo box's current selection.
      if (stLanguages_Changed)
        consoleMan.setLanguagAccordingComboBox(languagesComboBox);

      // Writes 1 for checked and 0 for unchecked, matching the check for 1 when LoadFormControls
      // reads the value back.
      if (stAutorun_Changed)
        consoleMan.setAutoStartToRegistry(autoRunCheckBox.Checked ? 1 : 0);

      // Saves the configuration on every Apply, whichever flags are set.
      consoleMan.saveInnerConfig();
    }

    /// <summary>
    /// ConsoleMan carries out this action; the form only forwards the click.
    /// </summary>
    private void licenseByeButton_Click(object sender, EventArgs e)
    {
      consoleMan.licenseBye();
    }

    /// <summary>
    /// ConsoleMan handles entering the code; a license change comes back through onLicenseChanged.
    /// </summary>
    private void licenseEnterActCodeButton_Click(object sender, EventArgs e)
    {
      consoleMan.licenseEnterActCode();
    }

    /// <summary>
    /// Reruns the full load so text, language list, dictionaries and tray state match the new
    /// license. The license status text is refreshed afterwards.
    /// </summary>
    public void onLicenseChanged()
    {
      LoadFormControls();
      setInstalledLicense(consoleMan.licenseInfo);
    }

    private void add_removeDictionaryButton_Click(object sender, EventArgs e)
    {
      // ConsoleMan handles the add/remove work itself; the form only forwards the click.
      consoleMan.add_removeDictionaries();
    }

    private void TrayExitMenuItem_Click(object sender, EventArgs e)
    {
      // Must be set before Close, because Form1_FormClosing reads it while Close is running.
      // Without it the close would be cancelled and the window only hidden.
      closeForm = true;
      this.Close();
    }

    private void TrayShowMenuItem_Click(object sender, EventArgs e)
    {
      // Brings the form back from hidden or minimized through showWindow.
      showWindow();
    }

    private void TrayHideMenuItem_Click(object sender, EventArgs e)
    {
      // Hides the window the same way a cancelled title-bar close does.
      hideWindow();
    }

    private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
    {
      // Only a left click toggles the window; the right click is left to the tray context menu.
      if (e.Button == MouseButtons.Left)
      {
        // A minimized window still counts as Visible, so a left click then hides it rather than
        // restoring it.
        if (this.Visible)
          hideWindow();
        else
          TrayShowMenuItem_Click(sender, e);

      }
    }

    private void TrayHelpMenuItem_Click(object sender, EventArgs e)
    {
      // Opening the manual is left to ConsoleMan.
      consoleMan.openManualUrl();
    }

    private void TrayAboutMenuItem_Click(object sender, EventArgs e)
    {
      // Shows the window and switches to the About tab.
      onShowAbout();
    }

    /// <summary>
    /// Forwards ConsoleMan's balloon requests to the tray icon; timeout is in milliseconds, as
    /// NotifyIcon expects.
    /// </summary>
    private void onShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
    {
      // Passes the arguments unchanged to the tray icon.
      notifyIcon1.ShowBalloonTip(timeout, tipTitle, tipText, tipIcon);
    }

    private void TrayEnableMenuItem_Click(object sender, EventArgs e)
    {
      // The menu state is flipped before consoleMan is called, so it reflects the request even if
      // that call throws.
      TrayEnableMenuItem.Enabled = false;
      TrayDisableMenuItem.Enabled = true;
      // ConsoleMan is called after the menu update, so a failure there leaves the menu showing
      // Enabled.
      consoleMan.enableSpelling();
    }

    private void TrayDisableMenuItem_Click(object sender, EventArgs e)
    {
      // Mirror image of TrayEnableMenuItem_Click, keeping exactly one of the two items clickable.
      TrayEnableMenuItem.Enabled = true;
      TrayDisableMenuItem.Enabled = false;
      consoleMan.disableSpelling();
    }

    #region Window operations
    private void showWindow()
    {
      // Restores the taskbar button that Form1_Load turned off.
      this.ShowInTaskbar = true;
      Show();
      // Set after Show to undo the Minimized state from Form1_Load. Without it, the first show
      // would leave the window minimized.
      this.WindowState = FormWindowState.Normal;
      // Setting and clearing TopMost brings the window to the front without leaving it always on
      // top.
      this.TopMost = true;
      this.TopMost = false;
    }

    private void hideWindow()
    {
      // Nothing is torn down, so showWindow can bring back the same form later.
      this.Hide();
    }
    #endregion

    /// <summary>
    /// These open the window on a given tab in answer to ConsoleMan events or the tray menu.
    /// </summary>
    private void onShowSettings()
    {
      showWindow();
      // The General tab holds autostart, language and Apply.
      tabControl1.SelectedTab = generalTabPage;
    }
    private void onShowLangSettings()
    {
      showWindow();
      // Despite the event name, this opens the Dictionaries tab.
      tabControl1.SelectedTab = dictionariesTabPage;
    }
    private void onShowAbout()
    {
      showWindow();

      tabControl1.SelectedTab = aboutTabPage;
    }

    private void aboutRichTextBox_LinkClicked(object sender, LinkClickedEventArgs e)
    {
      try
      {
        // The link text goes straight to the shell, which opens it with the default handler,
        // normally the browser.
        System.Diagnostics.Process.Start(e.LinkText);
      }
      catch (Exception ex)
      {
        // Errors from the shell, such as having no handler for the link, end up in this message
        // box instead of escaping the handler.
        MessageBox.Show("Cann not open webpage: " + ex.Message, "Ursa Spelling");
      }
    }

    #endregion
  }
}
