/*
 * Models one mail with sender, receiver, text, send and read timestamps and a single attachment.
 * Timestamps of 0 or less count as unset and produce fallback times. UpdateText swaps title and
 * content keys for table text and pushes the mail into the official talk event list, and
 * GetMailAttachment credits the attachment to the player's data.
 */
using System;
using GLib;

namespace Game {
    public class Mail
    {
        public int m_MailID;
        public int m_SenderID;
        public string m_Sender = string.Empty;
        public string m_Receiver = string.Empty;
        public string m_Title = string.Empty;
        public string m_Content = string.Empty;
        public long m_SendTime;
        public long m_ReadTime;
        public Attachment m_Attachment;
        public bool m_AttachmentGot;

        public Mail()
        {
            m_Attachment = new Attachment();
        }
        #region
        public int MailID
        {
            get { return m_MailID; }
            set { m_MailID = value; }
        }
        private bool Validate()
        {
            return MailID > 0;
        }

        public string Sender
        {
            get { return m_Sender; }
            set { m_Sender = value; }
        }

        public string Receiver
        {
            get { return m_Receiver; }
            set { m_Receiver = value; }
        }

        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }

        public string Content
        {
            get { return m_Content; }
            set { m_Content = value; }
        }

        public bool IsReaded
        {
            get { return m_ReadTime > 0; }
        }

        public DateTime SendTime
        {
            // An unset send time reports the current server time instead, so the value moves with
            // the clock until a timestamp is set.
            get { return m_SendTime > 0 ? GUtTime.TimeStampToLocalTime(m_SendTime) : ServerTime.Now.DateTime; }
        }

        private string TitleFormat
        {
            get { return "TranslatedString"; }
        }

        public DateTime ReadTime
        {
            // An unread mail reports DateTime.MaxValue, which sorts after every real read time.
            get { return m_ReadTime > 0 ? GUtTime.TimeStampToLocalTime(m_ReadTime) : DateTime.MaxValue; }
        }

        public bool IsAttached
        {
            // An attachment type of 0 or below counts as no attachment.
            get { return m_Attachment.m_Type > 0; }
        }

        public bool AttachmentGot
        {
            get { return m_AttachmentGot; }
            set { m_AttachmentGot = value; }
        }
        #endregion
        public void UpdateText()
        {
            // Title and content hold lookup keys until this runs; a key with no text in the table
            // stays as is. Because the fields are overwritten, a second call looks up the already
            // replaced text.
            if (CommonData.Instance.uiContentTable.FindString(m_Content) != string.Empty)
            {
                m_Content = CommonData.Instance.uiContentTable.FindString(m_Content);
            }
            if (CommonData.Instance.uiContentTable.FindString(m_Title) != string.Empty)
            {
                m_Title = CommonData.Instance.uiContentTable.FindString(m_Title);
            }

            // The talk event mirrors the mail's ID, send time, attachment type, read flag and
            // claimed flag.
            TalkEvent talk = new TalkEvent();
            talk.GetChatId = MailID;
            talk.GetCreatTime = SendTime;
            talk.GetEventType = m_Attachment.m_Type;
            talk.GetPlayerRead = IsReaded;
            talk.GetReaded = m_AttachmentGot;
            int TalkEvent_index = GameApp.Instance.SelfData.GetOfficial.FindTalkEventIndexWithChatId(MailID);
            GameApp.Instance.SelfData.GetOfficial.AddTalkEvent(talk);
        }

		public void GetMailAttachment()
		{
			// Only gold coin, silver coin and card attachments credit anything; any other type
			// just marks the attachment as taken. Nothing here reads AttachmentGot first, so each
			// call credits the amount again.
			if (m_Attachment.m_Type == (int)AttachmentKind.GoldCoin)
			{
                GameApp.Instance.SelfData.GoldCoin += m_Attachment.m_Amount;
			}
			else if (m_Attachment.m_Type == (int)AttachmentKind.SilverCoin)
			{
                GameApp.Instance.SelfData.SilverCoin += m_Attachment.m_Amount;
			}
			else if (m_Attachment.m_Type == (int)AttachmentKind.Card)
			{
                GameApp.Instance.SelfData.AddCard(m_Attachment.m_ID.ToString(), m_Attachment.m_Amount);
			}

            AttachmentGot = true;
        }

        public class Attachment
        {
            public int m_Type;
            public int m_ID;
            public int m_Amount;
        }
    }
}
