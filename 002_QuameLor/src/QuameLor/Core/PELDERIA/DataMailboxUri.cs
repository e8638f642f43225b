namespace QuameLor.Core.PELDERIA
{
    /// <summary>
    /// Send URLs that FormSendData.IsSendingToDataMailbox recognises as a data mailbox gateway:
    /// the scheme and the production (send, post) and pre-production (set, save) hosts. The values
    /// are the ones the older FormSendData copy tested.
    /// </summary>
    internal static class DataMailboxUri
    {
        public const string CUSTOM_SCHEME = "https";
        public const string HOST_DATA_SEND = "gateway.autogram.sk";
        public const string HOST_DATA_POST = "app.autogram.sk";
        public const string HOST_DATA_SET = "gtw-pp.autogram.sk";
        public const string HOST_DATA_SAVE = "app-pp.autogram.sk";
    }
}
