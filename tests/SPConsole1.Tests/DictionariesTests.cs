/*
 * xUnit tests for adding and removing dictionaries and for the download worker, using a local
 * HttpListener server in place of the dictionary site. pointDictionariesAt rewrites
 * AvailableDictionaries.xml in the test install so it points at that server. addRemove drives the
 * selection dialog and collects any message boxes. The checks look at the files moved into the
 * user data folder and at the file entries in InnerConfig.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Downloader;
using Xunit;

public class DictionariesTests
{
    /// <summary>
    /// Serves files on 127.0.0.1: /NAME answers 2048 bytes of NAME, /missing/* answers 404, and
    /// /cancel/* first runs onCancelRequest, then answers.
    /// </summary>
    sealed class DictionaryServer : IDisposable
    {
        HttpListener listener = new HttpListener();
        public string url;
        public Action onCancelRequest;

        public DictionaryServer()
        {
            // Uses a port that TestInstall.freePort reports as free, so starting the listener
            // doesn't fail on a port already in use.
            url = "http://127.0.0.1:" + TestInstall.freePort() + "/";
            listener.Prefixes.Add(url);
            listener.Start();
            // A background thread doesn't keep the process alive; it serves one request at a time.
            new Thread(serve) { IsBackground = true }.Start();
        }

        void serve()
        {
            try
            {
                while (true)
                {
                    // GetContext blocks until a request arrives and throws once Dispose closes the
                    // listener, which the empty catch turns into the end of the loop.
                    HttpListenerContext context = listener.GetContext();
                    string path = context.Request.Url.AbsolutePath;
                    if (path.StartsWith("/missing/"))
                    {
                        context.Response.StatusCode = 404;
                    }
                    else
                    {
                        if (path.StartsWith("/cancel/"))
                            onCancelRequest();
                        // The body byte is the first character after the leading slash: /a.dic
                        // gives 2048 bytes of 'a'.
                        byte[] body = Enumerable.Repeat((byte)path[1], 2048).ToArray();
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    // Closing sends the response; for /missing/ paths it is an empty 404.
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        public void Dispose()
        {
            listener.Close();
        }
    }

    static void pointDictionariesAt(string url)
    {
        string file = TestInstall.appPath + "AvailableDictionaries.xml";
        // Replaces the site prefix in the file with the server url, so each dictionary URL becomes
        // url plus its file name.
        File.WriteAllText(file, File.ReadAllText(file).Replace("http://product-site.example/dictionaries/", url));
    }

    static List<string> installedNames()
    {
        XmlDocument inner = new XmlDocument();
        inner.Load(TestInstall.userDataPath + "InnerConfig.xml");
        // Returns the file paths recorded in the inner config, in document order.
        return inner.SelectNodes("/root/Dictionaries/Dictionary/file").Cast<XmlNode>().Select(n => n.InnerText).ToList();
    }

    /// <summary>
    /// Runs add/remove with the given dictionaries checked in its dialog; returns the messages shown.
    /// </summary>
    static List<string> addRemove(ConsoleMan consoleMan, params int[] checkedIndices)
    {
        List<string> messages = new List<string>();
        // The callback is given the forms opened during the call: the selection dialog gets
        // exactly checkedIndices checked and is closed with OK, and a message box has its text
        // recorded and is closed.
        Dialogs.answer(() => consoleMan.add_removeDictionaries(), form =>
        {
            CheckedListBox choice = form.Controls.OfType<CheckedListBox>().FirstOrDefault();
            if (choice != null)
            {
                for (int i = 0; i < choice.Items.Count; i++)
                    choice.SetItemChecked(i, checkedIndices.Contains(i));
                // Setting DialogResult on a modal form closes it with that result.
                form.DialogResult = DialogResult.OK;
            }
            else if (form.GetType().Name == "MessageBoxForm")
            {
                messages.Add(Dialogs.messageText(form));
                form.Close();
            }
        });
        return messages;
    }

    [Fact]
    public void DictionariesAreDownloadedInstalledAndRemoved()
    {
        using (DictionaryServer server = new DictionaryServer())
        {
            ConsoleMan consoleMan = TestInstall.start();
            pointDictionariesAt(server.url);
            consoleMan.getInstalledDictionariesControl();

            // Checking indices 0 and 2 selects two dictionaries; no message means the download
            // succeeded, and the files are listed in the order they were added.
            Assert.Empty(addRemove(consoleMan, 0, 2));
            Assert.Equal(new[] { "Dictionaries\\en_US.dic", "Dictionaries\\ru_RU.dic" }, installedNames());
            // The moved file holds the server's full 2048 bytes.
            Assert.Equal(2048, new FileInfo(TestInstall.userDataPath + "Dictionaries/ru_RU.dic").Length);

            // With only index 2 left checked, the other dictionary and its file are removed, and
            // the one still checked is not downloaded again.
            Assert.Empty(addRemove(consoleMan, 2));
            Assert.Equal(new[] { "Dictionaries\\ru_RU.dic" }, installedNames());
            Assert.False(File.Exists(TestInstall.userDataPath + "Dictionaries/en_US.dic"));
        }
    }

    [Fact]
    public void FailedDownloadIsShownAndInstallsNothing()
    {
        using (DictionaryServer server = new DictionaryServer())
        {
            ConsoleMan consoleMan = TestInstall.start();
            // Every URL now starts with /missing/, so the server answers 404.
            pointDictionariesAt(server.url + "missing/");
            consoleMan.getInstalledDictionariesControl();

            List<string> messages = addRemove(consoleMan, 1);

            Assert.Single(messages);
            // The shown message is the WebException's text, which contains the status code.
            Assert.Contains("404", messages[0]);
            // A failed run adds nothing to the config.
            Assert.Empty(installedNames());
        }
    }

    static DownloadInfo download(DictionaryServer server, string path)
    {
        DownloadForm downloadForm = new DownloadForm();
        // The server's cancel hook calls cancelDownload on this form.
        server.onCancelRequest = () => downloadForm.cancelDownload();
        string dest = Path.GetTempFileName();
        // downloadInfo is read right after startDownload returns and already holds the final
        // status.
        downloadForm.startDownload(new List<string> { server.url + path }, new List<string> { "test" }, new List<string> { dest }, 2048);
        return downloadForm.downloadInfo;
    }

    [Fact]
    public void WorkerEndsCompletedCanceledOrWithTheError()
    {
        using (DictionaryServer server = new DictionaryServer())
        {
            DownloadInfo completed = download(server, "a.dic");
            Assert.Equal(DownloadStatus.Completed, completed.downloadStatus);
            // totalDownloadedBytes equals the body length, 2048.
            Assert.Equal(2048, completed.totalDownloadedBytes);

            Assert.Equal(DownloadStatus.Canceled, download(server, "cancel/a.dic").downloadStatus);

            DownloadInfo failed = download(server, "missing/a.dic");
            Assert.Equal(DownloadStatus.Error, failed.downloadStatus);
            // The 404 reaches the worker as the WebException from GetResponse and is stored on the
            // DownloadInfo.
            Assert.IsType<WebException>(failed.exception);
        }
    }
}
