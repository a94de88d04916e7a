/*
 * Shows the installed dictionaries in a list and changes that set on request.
 * add_removeDictionaries compares the checked entries of the available list with the Dictionary
 * nodes of the inner config. It downloads the new ones through DownloadForm into downloadFolder,
 * moves them into fullDictionariesFolder and records them with a path under dictionariesFolder,
 * then deletes the unchecked ones. The caller must set the three folder fields first. The inner
 * config is only changed in memory here; this control never saves it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Downloader;
using Spell.Properties;

namespace Spell.Dictionaries
{
    /// <summary>
    /// Lists the dictionaries that the inner config names as installed, and adds or removes them.
    /// Each dictionary node holds name, caption and file; in AvailableDictionaries.xml also url and
    /// size. In the inner config the file is a path under dictionariesFolder.
    /// </summary>
    public class InstalledDictionaries : UserControl
    {
        /// <summary>
        /// XPath relative to the inner config root; the available list uses lowercase dictionary
        /// nodes directly under its own root.
        /// </summary>
        static string C_InstalledDictionariesPath = "Dictionaries/Dictionary";
        static string C_InstalledDictionariesParentName = "Dictionaries";
        static string C_InstalledDictionaryNodeName = "Dictionary";
        static string C_AvailableDictionariesPath = "dictionary";

        /// <summary>
        /// Temporary folder that downloads are written to before they are moved into place.
        /// </summary>
        public string downloadFolder;
        /// <summary>
        /// fullDictionariesFolder is where the files are actually moved, while dictionariesFolder
        /// is the prefix written into the config's file element; the recorded paths are right only
        /// if both name the same place.
        /// </summary>
        public string fullDictionariesFolder;
        public string dictionariesFolder;

        private Label installedLabel;
        private ListBox installedListBox;
        private StringConstant installedLabelText = GlobalConstants.newStringConstant("/root/console/dictionaries/installedLabelText", "Installed dictionaries:");
        private StringConstant selectFormCaptionText = GlobalConstants.newStringConstant("/root/console/dictionaries/selectFormCaption", "Add/Remove dictionaries");
        private StringConstant okButtonText = GlobalConstants.newStringConstant("/root/console/dictionaries/okButtonText", "OK");
        private StringConstant cancelButtonText = GlobalConstants.newStringConstant("/root/console/dictionaries/cancelButtonText", "Cancel");

        public InstalledDictionaries()
        {
            installedLabel = new Label();
            installedListBox = new ListBox();
            installedLabel.SetBounds(0, 0, 210, 16);
            installedListBox.SetBounds(0, 18, 210, 230);
            Controls.Add(installedLabel);
            Controls.Add(installedListBox);
            SetBounds(5, 5, 212, 250);
        }

        public void loadStringConstants()
        {
            installedLabel.Text = installedLabelText.value;
        }

        /// <summary>
        /// Rebuilds the list from scratch out of the inner config's captions; a Dictionary node
        /// without a caption child throws NullReferenceException.
        /// </summary>
        public void loadInstalledDictionaries(XmlNode innerConfigRoot)
        {
            installedListBox.Items.Clear();
            foreach (XmlNode dictionary in innerConfigRoot.SelectNodes(C_InstalledDictionariesPath))
            {
                installedListBox.Items.Add(dictionary["caption"].InnerText);
            }
        }

        /// <summary>
        /// Lets the user check the dictionaries to have; downloads the newly checked ones in one
        /// run and deletes the unchecked ones. OK when the inner config was changed.
        /// </summary>
        public DialogResult add_removeDictionaries(XmlNode innerConfigRoot, XmlNode availableDictionariesRoot)
        {
            XmlNodeList available = availableDictionariesRoot.SelectNodes(C_AvailableDictionariesPath);
            CheckedListBox choiceList = new CheckedListBox();
            foreach (XmlNode dictionary in available)
            {
                // An entry starts checked when a dictionary with the same name is already
                // installed, so the dialog opens showing the current state.
                choiceList.Items.Add(dictionary["caption"].InnerText, findInstalled(innerConfigRoot, dictionary["name"].InnerText) != null);
            }
            // Cancelling the dialog leaves the config and the files untouched.
            if (showSelectForm(choiceList) != DialogResult.OK)
                return DialogResult.Cancel;

            List<XmlNode> toAdd = new List<XmlNode>();
            List<string> URLs = new List<string>();
            List<string> titles = new List<string>();
            List<string> destFiles = new List<string>();
            int totalSize = 0;
            // Index i matches choiceList because its items were added in the same order as
            // available.
            for (int i = 0; i < available.Count; i++)
            {
                XmlNode dictionary = available[i];
                // Installed dictionaries that stay checked are neither downloaded again nor
                // touched.
                if (choiceList.GetItemChecked(i) && findInstalled(innerConfigRoot, dictionary["name"].InnerText) == null)
                {
                    toAdd.Add(dictionary);
                    URLs.Add(dictionary["url"].InnerText);
                    titles.Add(dictionary["caption"].InnerText);
                    destFiles.Add(downloadFolder + "\\" + dictionary["file"].InnerText);
                    // size must parse as an integer; a non-numeric value throws out of this method
                    // before anything is downloaded.
                    totalSize += int.Parse(dictionary["size"].InnerText);
                }
            }

            if (toAdd.Count > 0)
            {
                Directory.CreateDirectory(downloadFolder);
                DownloadForm downloadForm = new DownloadForm();
                // downloadInfo is read right after startDownload returns and is treated as the
                // final state of the run.
                downloadForm.startDownload(URLs, titles, destFiles, totalSize);
                DownloadInfo downloadInfo = downloadForm.downloadInfo;
                // Any status other than Completed, including a cancel, aborts the whole change: no
                // file is moved, no node is added and no unchecked dictionary is removed.
                if (downloadInfo.downloadStatus != DownloadStatus.Completed)
                {
                    if (downloadInfo.downloadStatus == DownloadStatus.Error)
                    {
                        MessageBox.Show((downloadInfo.exception != null) ? downloadInfo.exception.Message : downloadForm.undefinedDownloadExceptionText.value, "Ursa Spelling");
                    }
                    return DialogResult.Cancel;
                }

                // Files are moved only after every download has succeeded, so a run installs
                // either all of the new dictionaries or none of them.
                Directory.CreateDirectory(fullDictionariesFolder);
                XmlNode installedParent = innerConfigRoot[C_InstalledDictionariesParentName];
                for (int i = 0; i < toAdd.Count; i++)
                {
                    string file = toAdd[i]["file"].InnerText;
                    // File.Move fails if the target already exists, so an old file of that name is
                    // deleted first; File.Delete does nothing when the file is absent.
                    File.Delete(fullDictionariesFolder + "\\" + file);
                    File.Move(destFiles[i], fullDictionariesFolder + "\\" + file);

                    XmlElement installed = innerConfigRoot.OwnerDocument.CreateElement(C_InstalledDictionaryNodeName);
                    Spell.Utils.XmlUtils.setChildElementValue(installed, "name", toAdd[i]["name"].InnerText);
                    Spell.Utils.XmlUtils.setChildElementValue(installed, "caption", toAdd[i]["caption"].InnerText);
                    // The config stores the relative folder rather than fullDictionariesFolder,
                    // for example Dictionaries\ru_RU.dic.
                    Spell.Utils.XmlUtils.setChildElementValue(installed, "file", dictionariesFolder + "\\" + file);
                    installedParent.AppendChild(installed);
                }
            }

            // Removal runs after adding, so dictionaries that were just installed are checked and
            // stay.
            for (int i = 0; i < available.Count; i++)
            {
                XmlNode installed = findInstalled(innerConfigRoot, available[i]["name"].InnerText);
                if (!choiceList.GetItemChecked(i) && installed != null)
                {
                    // The file to delete is named by the available entry's file, under
                    // fullDictionariesFolder.
                    File.Delete(fullDictionariesFolder + "\\" + available[i]["file"].InnerText);
                    installed.ParentNode.RemoveChild(installed);
                }
            }

            // Refreshes the visible list; OK is returned even when the checks were left unchanged.
            loadInstalledDictionaries(innerConfigRoot);
            return DialogResult.OK;
        }

        /// <summary>
        /// Linear scan with an exact, case-sensitive name match; returns the first match, or null.
        /// </summary>
        private XmlNode findInstalled(XmlNode innerConfigRoot, string name)
        {
            foreach (XmlNode dictionary in innerConfigRoot.SelectNodes(C_InstalledDictionariesPath))
            {
                if (dictionary["name"].InnerText.Equals(name))
                    return dictionary;
            }
            return null;
        }

        private DialogResult showSelectForm(CheckedListBox choiceList)
        {
            using (Form selectForm = new Form())
            {
                Button okButton = new Button();
                Button cancelButton = new Button();
                choiceList.SetBounds(12, 12, 260, 180);
                choiceList.CheckOnClick = true;
                okButton.Text = okButtonText.value;
                okButton.DialogResult = DialogResult.OK;
                okButton.SetBounds(116, 200, 75, 23);
                cancelButton.Text = cancelButtonText.value;
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.SetBounds(197, 200, 75, 23);
                selectForm.Text = selectFormCaptionText.value;
                selectForm.ClientSize = new System.Drawing.Size(284, 235);
                selectForm.FormBorderStyle = FormBorderStyle.FixedDialog;
                selectForm.AcceptButton = okButton;
                selectForm.CancelButton = cancelButton;
                selectForm.Controls.AddRange(new Control[] { choiceList, okButton, cancelButton });
                // The result comes from the button that was pressed, and Enter or Escape press OK
                // or Cancel through AcceptButton and CancelButton.
                return selectForm.ShowDialog();
            }
        }
    }
}
