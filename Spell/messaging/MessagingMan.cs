using System;
using System.Collections;


using Spell.Logger;

namespace spell.messaging
{
    public delegate void SimpleEvent();

    public partial class MessagingMan: IDisposable
    {
        Spell.Logger.Logger log;
        ArrayList innerAppMessageWndList;

        
        unsafe Messager* cppmessager;

        /// <summary>
        /// Each new instance replaces the one in Locals.messagingMan, so the most recently built
        /// instance receives the fire calls.
        /// </summary>
        public unsafe MessagingMan()
        {
            Locals.messagingMan = this;
            log = null;
            innerAppMessageWndList = new ArrayList();
           

            // The native object is made here; reloadInnerConfigs dereferences it, and ManFinalize
            // destroys it.
            cppmessager = Messager_ctor();
        }

        private unsafe void ManFinalize()
        {
            if (cppmessager != null)
                Messager_dtor(cppmessager);
            cppmessager = null;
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
        public void setLogger(Spell.Logger.Logger alog)
        {
            log = alog;
        }

        public Spell.Logger.Logger getLogger()
        {
            return log;
        }

        public unsafe void reloadInnerConfigs()
        {
            cppmessager->reloadConfig();
        }


        #region Events

        public event SimpleEvent ShowSettings;
        protected void raise_ShowSettings()
        {
            // Copying the delegate first means a handler removed after the check cannot lead to a
            // null call.
            SimpleEvent c = ShowSettings;

            if (c != null)
            {
                c();
            }
        }


        public event SimpleEvent ShowLangSettings;
        protected void raise_ShowLangSettings()
        {
            SimpleEvent c = ShowLangSettings;

            if (c != null)
            {
                c();
            }
        }

        /// <summary>
        /// This goes through Locals.messagingMan, not this instance, so the subscribers of the
        /// latest constructed instance get the event.
        /// </summary>
        public void fireShowSettings()
        {
            Locals.messagingMan.raise_ShowSettings();
        }
        public void fireShowLangSettings()
        {
            Locals.messagingMan.raise_ShowLangSettings();
        }
        #endregion

      
    }

}
