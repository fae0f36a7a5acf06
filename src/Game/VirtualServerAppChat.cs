using System;
using System.Collections.Generic;
using LitJson;

namespace Game
{
    /// <summary>
    /// The idols: unlocking, favor, the chat log and the chat gifts.
    /// </summary>
    public partial class VirtualServerApp
    {
        #region chat/UnlockIdol, chat/GetUnlockIdolList

        /// <summary>
        /// Unlocks an idol of the BoysData table for one IdolFragment card. The player's first idol
        /// is free when there is no fragment. resultCode 1: already unlocked; 2: no fragment; 3: no
        /// such idol. A refusal also carries ErrorCode.Logical, so the client does not add the
        /// idol.
        /// </summary>
        private int _UnlockIdol(AccountRecord account, JsonData request, JsonData reply)
        {
            int idolID = _ReadInt(request, "idolID", 0);
            if (CommonData.Instance.boysDataTable.Data.ContainsKey(idolID) == false)
            {
                reply["resultCode"] = 3;
                return (int)ErrorCode.Logical;
            }
            if (account.UnlockIdols.Contains(idolID))
            {
                reply["resultCode"] = 1;
                return (int)ErrorCode.Logical;
            }

            int fragment = (int)RewardType.IdolFragment;
            if (_CardAmount(account, fragment) > 0)
            {
                _AddCard(account, fragment, -1);
            }
            else if (account.UnlockIdols.Count != 0)
            {
                reply["resultCode"] = 2;
                return (int)ErrorCode.Logical;
            }

            account.UnlockIdols.Add(idolID);
            _GetIdol(account, idolID);
            // The idol's opening chat starts its log, so that LoadChat hands the idol back to a
            // client that does not hold it yet (the tutorial saves no chat of its own).
            if (account.Chats.Exists(delegate(ChatRecord x) { return x.IdolID == idolID; }) == false)
            {
                ChatRecord chat = new ChatRecord();
                chat.IdolID = idolID;
                chat.ChatID = CommonData.Instance.boysDataTable.Get_BeginTalk(idolID);
                chat.CreatTime = _Now;
                account.Chats.Add(chat);
            }
            // The first idol is the tutorial's; FirstSelectIdolPage goes on to the AVG tutorial
            // (step 2) once it is unlocked, so a player who starts again resumes there.
            if (account.NewbieTutorialIdol == 0)
            {
                account.NewbieTutorialIdol = idolID;
            }
            if (account.NewbieTutorialStep == 1)
            {
                account.NewbieTutorialStep = 2;
            }
            reply["resultCode"] = 0;
            return (int)ErrorCode.None;
        }

        private int _GetUnlockIdolList(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData list = _NewArray();
            foreach (int idolID in account.UnlockIdols)
            {
                list.Add(idolID);
            }
            reply["list"] = list;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// The favor record of an idol, made at level 1 when there is none.
        /// </summary>
        private static IdolRecord _GetIdol(AccountRecord account, int idolID)
        {
            IdolRecord idol = account.Idols.Find(delegate(IdolRecord x) { return x.IdolID == idolID; });
            if (idol == null)
            {
                idol = new IdolRecord();
                idol.IdolID = idolID;
                account.Idols.Add(idol);
            }
            return idol;
        }

        #endregion

        #region chat/getFavorability, chat/setFavorability, chat/HeartUnLock

        /// <summary>
        /// Favor per unlocked idol: {"&lt;idol&gt;": {favorLv, favorability}}.
        /// </summary>
        private int _GetChatFavorability(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData idols = _NewObject();
            foreach (int idolID in account.UnlockIdols)
            {
                IdolRecord idol = _GetIdol(account, idolID);
                JsonData entry = new JsonData();
                entry["favorLv"] = idol.HeartLv;
                entry["favorability"] = idol.HeartExp;
                idols[idolID.ToString()] = entry;
            }
            reply["idols"] = idols;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Reports the favor an idol has reached; the favor itself comes with SaveChatPlayerAns.
        /// </summary>
        private int _SetChatFavorability(AccountRecord account, JsonData request, JsonData reply)
        {
            int idolID = _ReadInt(request, "idolID", 0);
            if (account.UnlockIdols.Contains(idolID) == false)
            {
                return (int)ErrorCode.Logical;
            }
            IdolRecord idol = _GetIdol(account, idolID);
            reply["idolID"] = idolID;
            reply["favorLv"] = idol.HeartLv;
            reply["favorability"] = idol.HeartExp;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// No favor pictures are given out by this server: photo 0.
        /// </summary>
        private int _HeartUnLock(AccountRecord account, JsonData request, JsonData reply)
        {
            reply["photoID"] = 0;
            return (int)ErrorCode.None;
        }

        #endregion

        #region chat/SaveNewChat, chat/SaveChatPlayerAns, chat/UseQuick, chat/UseGiftIdol

        /// <summary>
        /// The talk event of an idol and chat; a chat told again replaces its earlier event.
        /// </summary>
        private static ChatRecord _FindChat(AccountRecord account, int idolID, int chatID)
        {
            return account.Chats.Find(delegate(ChatRecord x) { return x.IdolID == idolID && x.ChatID == chatID; });
        }

        /// <summary>
        /// Logs a new line of an idol (a talk event not yet answered) at the idol's present favor.
        /// </summary>
        private int _SaveNewChat(AccountRecord account, JsonData request, JsonData reply)
        {
            int idolID = _ReadInt(request, "idolid", 0);
            int chatID = _ReadInt(request, "chatid", 0);
            IdolRecord idol = _GetIdol(account, idolID);

            ChatRecord chat = _FindChat(account, idolID, chatID);
            if (chat != null)
            {
                account.Chats.Remove(chat);
            }
            chat = new ChatRecord();
            chat.IdolID = idolID;
            chat.ChatID = chatID;
            chat.CreatTime = _ReadLong(request, "creattime", _Now);
            chat.HeartLv = idol.HeartLv;
            chat.Heart = idol.HeartExp;
            account.Chats.Add(chat);
            // After the tutorial's draw (14), the end of its second story saves the first idol's
            // opening chat (TeachScript.ClearTeachData) at step 18, where LoginPage resumes.
            if (account.NewbieTutorialStep == 14)
            {
                account.NewbieTutorialStep = 18;
            }
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Logs the player's answer to a talk event, and the favor the idol has with it.
        /// </summary>
        private int _SaveChatPlayerAns(AccountRecord account, JsonData request, JsonData reply)
        {
            int idolID = _ReadInt(request, "idolid", 0);
            int chatID = _ReadInt(request, "chatid", 0);

            ChatRecord chat = _FindChat(account, idolID, chatID);
            if (chat == null)
            {
                chat = new ChatRecord();
                chat.IdolID = idolID;
                chat.ChatID = chatID;
                chat.CreatTime = _Now;
                account.Chats.Add(chat);
            }
            chat.HeartLv = _ReadInt(request, "heartlv", chat.HeartLv);
            chat.Heart = _ReadInt(request, "heart", chat.Heart);
            chat.PlayerAns = _ReadString(request, "playerans", string.Empty);
            chat.PlayerAnsTime = _ReadLong(request, "playeranstime", _Now);

            IdolRecord idol = _GetIdol(account, idolID);
            idol.HeartLv = chat.HeartLv;
            idol.HeartExp = chat.Heart;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// Logs a sticker, voice or quick line ("IS,&lt;name&gt;", "L,&lt;text&gt;") sent into a
        /// chat; LoadChat hands it back as a chat gift.
        /// </summary>
        private int _UseChatGift(AccountRecord account, JsonData request, JsonData reply)
        {
            ChatGiftRecord gift = new ChatGiftRecord();
            gift.IdolID = _ReadInt(request, "idolid", 0);
            gift.ChatID = _ReadInt(request, "chatid", 0);
            gift.Data = _ReadString(request, "giftid", string.Empty);
            gift.PassTime = _ReadLong(request, "passtime", _Now);
            account.ChatGifts.Add(gift);
            reply["result"] = 0;
            return (int)ErrorCode.None;
        }

        #endregion

        #region store/purchaseProduct: chat replays

        /// <summary>
        /// A story bought again from its start, as the client's IdolTalkData.ReStory: the idol's
        /// first talk event is left unanswered, and the rest of its log and its chat gifts go.
        /// </summary>
        private static void _ReplayStory(AccountRecord account, int idolID)
        {
            ChatRecord first = account.Chats.Find(delegate(ChatRecord x) { return x.IdolID == idolID; });
            if (first == null)
            {
                return;
            }
            account.Chats.RemoveAll(delegate(ChatRecord x) { return x.IdolID == idolID && x != first; });
            account.ChatGifts.RemoveAll(delegate(ChatGiftRecord x) { return x.IdolID == idolID; });
            _ResetChat(first);
        }

        /// <summary>
        /// A chapter bought again, as the client's IdolTalkData.BackToEventHead: the idol's talk
        /// events after its latest one of type 0 (a chapter's head) go, and that one is left
        /// unanswered.
        /// </summary>
        private static void _ReplayChapter(AccountRecord account, int idolID)
        {
            List<ChatRecord> chats = account.Chats.FindAll(delegate(ChatRecord x) { return x.IdolID == idolID; });
            int head = chats.FindLastIndex(delegate(ChatRecord x) { return CommonData.Instance.talkDataTable.Get_Type(x.ChatID) == 0; });
            if (head < 0)
            {
                return;
            }
            for (int i = head + 1; i < chats.Count; i++)
            {
                account.Chats.Remove(chats[i]);
            }
            _ResetChat(chats[head]);
        }

        private static void _ResetChat(ChatRecord chat)
        {
            chat.PlayerAns = string.Empty;
            chat.PlayerAnsTime = 0;
            chat.CreatTime = _Now;
        }

        #endregion

        #region chat/UseGift

        /// <summary>
        /// Gives an idol gifts from the album: they are taken from the album and the amount left is
        /// returned, which the client then holds. The idol's favor rises as the client's
        /// IdolTalkData.HeartUP raises it (one level at most), as the client reports favor only with
        /// its next answer. resultCode 1: the album holds fewer than asked, nothing taken.
        /// </summary>
        private int _UseGift(AccountRecord account, JsonData request, JsonData reply)
        {
            int idolID = _ReadInt(request, "idolID", 0);
            string giftID = _ReadString(request, "giftID", string.Empty);
            int amount = _ReadInt(request, "amount", 0);
            int itemID = 0;
            int.TryParse(giftID, out itemID);

            reply["idolID"] = idolID;
            reply["giftID"] = giftID;
            if (itemID < 4 || amount <= 0 || _CardAmount(account, itemID) < amount)
            {
                reply["amount"] = _CardAmount(account, itemID);
                reply["resultCode"] = 1;
                return (int)ErrorCode.None;
            }

            _AddCard(account, itemID, -amount);
            reply["amount"] = _CardAmount(account, itemID);
            reply["resultCode"] = 0;

            // Gifts are given in the chat window, which shows the gift's picture in the idol's
            // latest chat ("S,<sprite>"); it is logged there, so LoadChat hands it back.
            ChatRecord chat = account.Chats.FindLast(delegate(ChatRecord x) { return x.IdolID == idolID; });
            if (chat != null)
            {
                foreach (FavorPicEntry picture in CommonData.Instance.favorpicTable.Data.Values)
                {
                    if (picture.m_GiftId == itemID)
                    {
                        ChatGiftRecord gift = new ChatGiftRecord();
                        gift.IdolID = idolID;
                        gift.ChatID = chat.ChatID;
                        gift.Data = "S," + picture.m_SpriteName;
                        gift.PassTime = _Now;
                        account.ChatGifts.Add(gift);

                        IdolRecord idol = _GetIdol(account, idolID);
                        idol.HeartExp += picture.m_Amount;
                        if (idol.HeartLv < 10 && idol.HeartExp >= CommonData.Instance.favorcTable.Get_Amount(idol.HeartLv))
                        {
                            idol.HeartExp -= CommonData.Instance.favorcTable.Get_Amount(idol.HeartLv);
                            idol.HeartLv++;
                        }
                    }
                }
            }
            return (int)ErrorCode.None;
        }

        #endregion

        #region chat/CheckChat, chat/LoadChat

        /// <summary>
        /// True when the client holds the same log: for every unlocked idol with a log, the
        /// newest chat id the client sends ({"&lt;idol&gt;": {"chatid": n}}) is the newest one
        /// logged here, and the client holds no idol this log lacks. False tells the client to
        /// LoadChat.
        /// </summary>
        private int _CheckChat(AccountRecord account, JsonData request, JsonData reply)
        {
            JsonData checkdata = request.ContainsKey("checkdata") ? request["checkdata"] : null;

            Dictionary<int, int> newest = new Dictionary<int, int>();
            foreach (ChatRecord chat in account.Chats)
            {
                newest[chat.IdolID] = chat.ChatID;
            }

            bool same = true;
            int clientCount = 0;
            if (checkdata != null && checkdata.IsObject)
            {
                foreach (string key in checkdata.Keys)
                {
                    int idolID = 0;
                    int serverChat = 0;
                    clientCount++;
                    if (int.TryParse(key, out idolID) == false || newest.TryGetValue(idolID, out serverChat) == false || _ReadInt(checkdata[key], "chatid", -1) != serverChat)
                    {
                        same = false;
                    }
                }
            }
            if (clientCount != newest.Count)
            {
                same = false;
            }

            reply["result"] = same;
            return (int)ErrorCode.None;
        }

        /// <summary>
        /// The whole log: the idols (in unlock order, each idol with a log, so that every talk
        /// event finds its idol), their talk events oldest first, and the chat gifts. Every entry
        /// carries every key, as the client's reader keeps a missing key's value from the entry
        /// before.
        /// </summary>
        private int _LoadChat(AccountRecord account, JsonData request, JsonData reply)
        {
            List<int> idols = new List<int>();
            foreach (int idolID in account.UnlockIdols)
            {
                if (account.Chats.Exists(delegate(ChatRecord x) { return x.IdolID == idolID; }))
                {
                    idols.Add(idolID);
                }
            }
            foreach (ChatRecord chat in account.Chats)
            {
                if (idols.Contains(chat.IdolID) == false)
                {
                    idols.Add(chat.IdolID);
                }
            }

            JsonData idoldata = _NewArray();
            foreach (int idolID in idols)
            {
                IdolRecord idol = _GetIdol(account, idolID);
                JsonData entry = new JsonData();
                entry["IdolID"] = idol.IdolID;
                entry["HeartLv"] = idol.HeartLv;
                entry["HeartExp"] = idol.HeartExp;
                idoldata.Add(entry);
            }

            JsonData chatdata = _NewArray();
            foreach (ChatRecord chat in account.Chats)
            {
                JsonData entry = new JsonData();
                entry["IdolID"] = chat.IdolID;
                entry["ChatID"] = chat.ChatID;
                entry["HeartLv"] = chat.HeartLv;
                entry["Heart"] = chat.Heart;
                entry["PlayerAns"] = chat.PlayerAns;
                entry["CreatTime"] = chat.CreatTime;
                entry["PlayerAnsTime"] = chat.PlayerAnsTime;
                chatdata.Add(entry);
            }

            JsonData chatgift = _NewArray();
            foreach (ChatGiftRecord gift in account.ChatGifts)
            {
                JsonData entry = new JsonData();
                entry["IdolID"] = gift.IdolID;
                entry["ChatID"] = gift.ChatID;
                entry["Data"] = gift.Data;
                entry["PassTime"] = gift.PassTime;
                chatgift.Add(entry);
            }

            reply["chatdata"] = chatdata;
            reply["chatgift"] = chatgift;
            reply["idoldata"] = idoldata;
            return (int)ErrorCode.None;
        }

        #endregion
    }
}
