using System;

namespace Spell.Logger
{
    public partial class Event
    {
        /// <summary>
        /// The current time, as the event's time, e.g. "2026-12-14 20:30:05.123".
        /// </summary>
        private string getFormatedCurrentTime()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
        }
    }
}
