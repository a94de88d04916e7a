using System.Windows.Forms;
using spell.messaging;

namespace spell.messaging
{
    public static class Locals
    {
        /// <summary>
        /// Set by the MessagingMan constructor, and used by its fire methods to reach the latest
        /// instance.
        /// </summary>
        public static MessagingMan messagingMan;
    }
}
