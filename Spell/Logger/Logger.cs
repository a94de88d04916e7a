using System;
using System.Collections.Generic;


namespace Spell.Logger
{
    /// <summary>
    /// Sends each event to all appenders, in the order they were added.
    /// </summary>
    public class Logger : IDisposable
    {
        List<Appender> appenders;
        int level;

        public Logger()
            : base()
        {
            // With level 0, every event of level 0 or more is written.
            level = 0;
            appenders = new List<Appender>();
        }

        private void ManFinalize()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ManFinalize();
            }

        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        public void setLevel(int alevel)
        {
            level = alevel;
        }

        public void addAppender(Appender appender)
        {
            appenders.Add(appender);
        }

        public void log(int alevel, string message)
        {
            // For example, with level 2, log(1, ...) writes nothing and log(2, ...) goes to every
            // appender.
            if (alevel >= level)
            {
                Event ev = new Event(alevel, message);
                log(ev);
                if (ev != null)
                {
                    ev.Dispose();
                }
            }

        }

        public void log(Event ev)
        {
            // The level is checked here as well, so events passed in directly are also filtered.
            if (ev.level >= level)
            {
                // An exception thrown by one appender stops the appenders after it.
                foreach (Appender appender  in appenders)
                {
                    appender.writeEvent(ev);
                }
            }

        }
    }
}
