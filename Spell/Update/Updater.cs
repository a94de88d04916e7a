/*
 * Decides whether an update check is due by reading the last-check date from the assigned
 * properties object, which must be set before initializeChecking runs. When too many days have
 * passed, it starts a timer that calls OnCkeckUpdatesTimedEvent after a delay measured in seconds.
 */
using System;
using System.Windows.Forms;
using System.Timers;

namespace Spell.Update
{
    class Updater
    {
        private System.Timers.Timer FTimer;
        private Spell.Properties.SimpleProperties PropertiesObject;


        #region Event handlers

        private void OnCkeckUpdatesTimedEvent(Object sender, System.Timers.ElapsedEventArgs e)
        {
        }

        #endregion

        #region Public properties

        public Spell.Properties.SimpleProperties propertiesObject
        {
            get
            {
                return this.PropertiesObject;
            }
            set
            {
                this.PropertiesObject = value;
            }
        }

        #endregion

        #region Public methods

        public void initializeChecking()
        {
            string lastUpdatesCheckDateStr = propertiesObject.getString("LastUpdatesCheckDate");
            // DateTime.Parse throws if the stored text is null or not a recognisable date.
            DateTime lastUpdatesCheckDate = DateTime.Parse(lastUpdatesCheckDateStr);
            TimeSpan subtractResult = DateTime.Now.Subtract(lastUpdatesCheckDate);

            // For example, a last check 10 days ago with a limit of 7 starts the timer, while
            // exactly 7 days does not.
            if (subtractResult.TotalDays > Module1.MaxDaysWithoutUpdating)
            {
                // Initialize Timer
                FTimer = new System.Timers.Timer();

                // Add event handler
                FTimer.Elapsed += new ElapsedEventHandler(OnCkeckUpdatesTimedEvent);

                // Set timer interval in milliseconds
                FTimer.Interval = Module1.SecondsToCheckUpdatesAfterStart * 1000d;

                // Set timer state
                FTimer.Enabled = true;
            }
        }

        #endregion
    }
}
