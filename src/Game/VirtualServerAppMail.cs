using System;
using System.Collections.Generic;
using GLib;
using LitJson;

namespace Game
{
    /// <summary>
    /// The inbox and the promotion codes.
    /// </summary>
    public partial class VirtualServerApp
    {
        /// <summary>
        /// Puts a mail in a player's inbox. Indexes count from 1 per inbox, as the client sends
        /// them back in read, attachment and delete. An attachment is a kind of AttachmentKind with
        /// an item id and amount; kind 0 is none.
        /// </summary>
        public void SendMail(AccountRecord account, int senderID, string sender, string title, string context, int attachmentType, int attachmentID, int attachmentAmount)
        {
            MailRecord mail = new MailRecord();
            mail.Index = ++account.LastMailIndex;
            mail.SenderID = senderID;
            mail.Sender = sender;
            mail.Receiver = account.Name;
            mail.Title = title;
            mail.Context = context;
            mail.TimeSend = _Now;
            mail.AttachmentType = attachmentType;
            mail.AttachmentID = attachmentID;
            mail.Attachment = attachmentAmount;
            account.Mails.Add(mail);
        }

        private static MailRecord _FindMail(AccountRecord account, int index)
        {
            return account.Mails.Find(delegate(MailRecord x) { return x.Index == index; });
        }

        #region mail/inbox, mail/read, mail/attachment, mail/delete, mail/sendMail

        /// <summary>
        /// Every mail, texts hex-encoded UTF-8 as the inbox reader decodes them.
        /// </summary>
        private int _GetInbox(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData maillist = _NewArray();
            foreach (MailRecord mail in account.Mails)
            {
                JsonData entry = new JsonData();
                entry["index"] = mail.Index;
                entry["senderid"] = mail.SenderID;
                entry["sender"] = GUtJsSerializeRead.UTF8HexEncode(mail.Sender);
                entry["receiver"] = GUtJsSerializeRead.UTF8HexEncode(mail.Receiver);
                entry["title"] = GUtJsSerializeRead.UTF8HexEncode(mail.Title);
                entry["context"] = GUtJsSerializeRead.UTF8HexEncode(mail.Context);
                entry["timeSend"] = mail.TimeSend;
                entry["timeRead"] = mail.TimeRead;
                entry["isattachmentgot"] = mail.AttachmentGot;
                entry["attachmenttype"] = mail.AttachmentType;
                entry["attachmentid"] = mail.AttachmentID;
                entry["attachment"] = mail.Attachment;
                maillist.Add(entry);
            }
            reply["maillist"] = maillist;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Marks the mail read (the first time only) and returns the time it was read.
        /// </summary>
        private int _ReadMail(AccountRecord account, JsonData request, JsonData reply)
        {
            int index = _ReadInt(request, "index", 0);
            MailRecord mail = _FindMail(account, index);
            if (mail == null)
            {
                return (int)ErrorCode.Logical;
            }
            if (mail.TimeRead <= 0)
            {
                mail.TimeRead = _Now;
            }
            reply["index"] = index;
            reply["time"] = mail.TimeRead;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Credits the attachment by its kind, as Mail.GetMailAttachment credits it on the client,
        /// and marks it taken (2). result 0 taken, 2 already taken, 3 no such mail, 4 no
        /// attachment; the refusals carry ErrorCode.Logical, as the client credits the attachment
        /// on any reply without error.
        /// </summary>
        private int _GetAttachment(AccountRecord account, JsonData request, JsonData reply)
        {
            MailRecord mail = _FindMail(account, _ReadInt(request, "index", 0));
            if (mail == null)
            {
                reply["result"] = 3;
                return (int)ErrorCode.Logical;
            }
            if (mail.AttachmentType <= 0)
            {
                reply["result"] = 4;
                return (int)ErrorCode.Logical;
            }
            if (mail.AttachmentGot == 2)
            {
                reply["result"] = 2;
                return (int)ErrorCode.Logical;
            }

            if (mail.AttachmentType == (int)AttachmentKind.GoldCoin)
            {
                account.GoldCoin += mail.Attachment;
            }
            else if (mail.AttachmentType == (int)AttachmentKind.SilverCoin)
            {
                account.SilverCoin += mail.Attachment;
            }
            else if (mail.AttachmentType == (int)AttachmentKind.Card)
            {
                _AddCard(account, mail.AttachmentID, mail.Attachment);
            }
            mail.AttachmentGot = 2;
            if (mail.TimeRead <= 0)
            {
                mail.TimeRead = _Now;
            }
            reply["result"] = 0;
            return (int)ErrorCode.None;
        }

        private int _DeleteMail(AccountRecord account, JsonData request, JsonData reply)
        {
            int index = _ReadInt(request, "index", 0);
            MailRecord mail = _FindMail(account, index);
            if (mail != null)
            {
                account.Mails.Remove(mail);
            }
            reply["index"] = index;
            reply["result"] = mail != null;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// A player's mail to another player of this server. result 0 sent, 1 no such player, 2 no
        /// receiver given, 3 empty content.
        /// </summary>
        private int _SendMail(AccountRecord account, JsonData request, JsonData reply)
        {
            int receiverID = _ReadInt(request, "receiverID", 0);
            string content = _ReadString(request, "content", string.Empty);
            if (receiverID == 0)
            {
                reply["result"] = 2;
                return (int)ErrorCode.None;
            }
            if (content.Trim().Length == 0)
            {
                reply["result"] = 3;
                return (int)ErrorCode.None;
            }
            if (receiverID != account.Account && System.IO.File.Exists(_AccountFile(receiverID)) == false)
            {
                reply["result"] = 1;
                return (int)ErrorCode.None;
            }

            AccountRecord receiver = GetAccount(receiverID);
            if (receiver.Exists == false)
            {
                reply["result"] = 1;
                return (int)ErrorCode.None;
            }
            SendMail(receiver, account.Account, account.Name, string.Empty, content, 0, 0, 0);
            _SaveAccount(receiver);
            reply["result"] = 0;
            return (int)ErrorCode.None;
        }

        #endregion

        #region promo/redeemReward, promo/getPromoteCode, promo/getPromoReward

        /// <summary>
        /// A code of Table/PromoCode (code, attachment kind, item id, amount) is rewarded once per
        /// player by a mail from the official account: result 0; 2 when this player has used it
        /// already; 1 when the code is unknown.
        /// </summary>
        private int _RedeemPromoCode(AccountRecord account, JsonData request, JsonData reply)
        {
            string code = _ReadString(request, "promotecode", string.Empty);
            string[] reward = null;
            GUtTable table = new GUtTable("Table/PromoCode");
            table.OnEntryUpdate = delegate(string[] row)
            {
                if (row[0] == code)
                {
                    reward = row;
                }
                return reward == null;
            };
            table.ParseText((UnityEngine.Resources.Load(table.FileName) as UnityEngine.TextAsset).text);

            if (reward == null)
            {
                reply["result"] = 1;
            }
            else if (account.PromoCodes.Contains(code))
            {
                reply["result"] = 2;
            }
            else
            {
                account.PromoCodes.Add(code);
                SendMail(account, 0, CommonData.Instance.uiContentTable.FindString(1275), "341", code, int.Parse(reward[1]), int.Parse(reward[2]), int.Parse(reward[3]));
                reply["result"] = 0;
            }
            return (int)ErrorCode.None;
        }

        private int _GetPromoCode(AccountRecord account, JsonData request, JsonData reply)
        {
            reply["promocode"] = string.Empty;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// No promotion runs: result 3 (no such activity).
        /// </summary>
        private int _GetPromoReward(AccountRecord account, JsonData request, JsonData reply)
        {
            reply["result"] = (int)GetPromoReward.eActivityReward.NoActivity;
            return (int)ErrorCode.None;
        }

        #endregion
    }
}
