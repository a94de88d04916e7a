using System;

namespace Spell.Logger
{
    public partial class Event : IDisposable
    {
        /// <summary>
        /// Compared with the logger's level: an event is written only when this is greater than or
        /// equal to it.
        /// </summary>
        public int level;
        public string message;
        public string formatedDateTime;

        /// <summary>
        /// The time is stamped when the event is created, not when an appender writes it.
        /// </summary>
        public Event(int alevel, string amessage)
        {
            level = alevel;
            message = amessage;
            formatedDateTime = getFormatedCurrentTime();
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

        #endregion IDisposable Members
    }
}
