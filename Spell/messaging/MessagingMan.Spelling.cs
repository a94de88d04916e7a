namespace spell.messaging
{
    public partial class MessagingMan
    {
        /// <summary>
        /// Hands the request to the native messenger, which passes it to the hook in dllFileName.
        /// </summary>
        public unsafe void enableSpelling(string dllFileName, bool enable)
        {
            cppmessager->enableSpelling(dllFileName, enable);
        }
    }
}
