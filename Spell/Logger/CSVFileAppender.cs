using System;
using System.Windows.Forms;

namespace Spell.Logger
{
    public class CSVFileAppender : Appender,IDisposable
    {
        string fileName;

        public CSVFileAppender(string fileName)
            : base()
        {
            this.fileName = fileName;
        }

        private void ManFinalize()
        {
        }

        #region IDisposable Members

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ManFinalize();
            }

        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
        #region Appender Members

        /// <summary>
        /// The file is opened in append mode and closed for every event, so no handle is held
        /// between writes.
        /// </summary>
        public override void writeEvent(Event ev)
        {

            System.IO.StreamWriter sw = null;
            try
            {
                sw = new System.IO.StreamWriter(fileName, true);
                // Writes one semicolon-separated line in the order level;time;message, e.g.
                // "0;<time>;Start destroy".
                sw.WriteLine("{0};{1};{2}", ev.level, ev.formatedDateTime, ev.message);
            }
            catch (Exception e) {
                // Failures are shown to the user and not thrown, so the caller keeps running.
                MessageBox.Show(e.Message);
            }
            // Closing is in its own try, so the writer is still closed after a failed write.
            try
            {
                if (sw!=null) {
                  sw.Close();
                }
            }
            catch (Exception e) {
                MessageBox.Show(e.Message);
            }
        }
        #endregion
    }
}
