/*
 * Holds the inputs for composing a reply to or a forward of an existing message, and exposes the
 * chosen mode through IsReply and IsForward.
 */
namespace App.Signing
{
    public class MessageComposer
    {
        public enum ComposerParametersType
        {
            NOT_SET = 0,
            REPLY = 1,
            FORWARD = 2,
        }

        private ComposerParametersType mType;
        public MessageRecord Message;
        public DataBoxInfo Reply;
        public string[] Attachments;
        public bool IsReplyAllowed;
        public string Subject = "";

        public MessageComposer(ComposerParametersType aType, MessageRecord aBaseDataMessage
            , string aSubject, string[] aAttachments, bool aAllowReply = true)
        {
            mType = aType;
            Message = aBaseDataMessage; 
            Subject = aSubject;
            Attachments = aAttachments;
            // Only REPLY derives Reply from the base message; for FORWARD and NOT_SET it stays
            // null.
            if (mType == ComposerParametersType.REPLY)
                Reply = DataBoxInfo.FromMessage(aBaseDataMessage);

            // The caller's aAllowReply only counts when Reply was set: a FORWARD with aAllowReply
            // false still yields true.
            IsReplyAllowed = (Reply == null) ? true : aAllowReply;
        }

        public bool IsReply()
        {
            return mType == ComposerParametersType.REPLY;
        }

        public bool IsForward()
        {
            return mType == ComposerParametersType.FORWARD;
        }

    }
}
