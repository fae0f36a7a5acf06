using UnityEngine;
using System;
using System.Collections.Generic;
using GLib;

namespace Game
{
	/// <summary>
	/// 获取玩家的邮件列表
	/// </summary>
	public class GetPersonalInboxMsg : WebMsg
	{
// 		
// 		输出
// Idx           	 //此为index不为database里的ID 第一封mail idx=1
// senderid
// sender
// receiver
// title
// context
// timeSend
// timeRead		//-1：未打开
// isattachmentgot     //0：未获得 2：已获得 3:已过期
// Attachment.type 	//0:没附件，1:idol,2 coin,3:superpoint 
// Attachment.id
// Attachment.Amount
// 
// 如果没有Mail输出:
// null
		
		public List<Mail> m_List;
		
		public GetPersonalInboxMsg()
			: base("mail/inbox") // 获取玩家的邮件列表
		{
		}

		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			// This request sends no parameters.
			if (serializer.WriteMode)
			{
			}
			else
			{
				// Starts as an empty array so a reply without "maillist" yields an empty list
				// rather than a null one.
				JSONObject jsonMailList = new JSONObject(JSONObject.Type.ARRAY);
				serializer.Serialize("maillist", ref jsonMailList);
				m_List = new List<Mail>(jsonMailList.list.Count);
				
				// The reader is shared across mails and repointed per entry.
				GUtJsSerializeRead reader = new GUtJsSerializeRead();
				foreach (JSONObject jsonMail in jsonMailList.list)
				{
					reader.JasonData = jsonMail;
					Mail mail = new Mail();

					string tmp = string.Empty;

					// The index is 1-based and is the value to send back in read, attachment and
					// delete requests.
					reader.Serialize("index", ref mail.m_MailID);// 第一封mail对应的是1
					reader.Serialize("senderid", ref mail.m_SenderID);
					// These text fields arrive hex-encoded UTF-8 and are decoded through one
					// scratch string.
					reader.Serialize("sender", ref tmp);
					mail.m_Sender = GUtJsSerializeRead.HexUTF8Decode(tmp, false, 0);
					reader.Serialize("receiver", ref tmp);
					mail.m_Receiver = GUtJsSerializeRead.HexUTF8Decode(tmp, false, 0);
					reader.Serialize("title", ref tmp);
					mail.m_Title = GUtJsSerializeRead.HexUTF8Decode(tmp, false, 0);
					reader.Serialize("context", ref tmp);
					mail.m_Content = GUtJsSerializeRead.HexUTF8Decode(tmp, false, 0);
					reader.Serialize("timeSend", ref mail.m_SendTime);
					reader.Serialize("timeRead", ref mail.m_ReadTime);
					reader.Serialize("isattachmentgot", ref mail.m_AttachmentGot);// 0：未获得 2：已获得
					reader.Serialize("attachmenttype", ref mail.m_Attachment.m_Type);
					reader.Serialize("attachmentid", ref mail.m_Attachment.m_ID);
					reader.Serialize("attachment", ref mail.m_Attachment.m_Amount);
					
					mail.m_Content = GUtJsSerializeRead.HexUTF8Decode(tmp, false, 0);
					
					m_List.Add(mail);
				}
				
			}

			return true;
		}
	}

	/// <summary>
	/// 读取玩家的某邮件（包含内容）
	/// </summary>
	public class ReadMailMsg : WebMsg
	{
// 		输入
// index              第一封mail idx=1
// 
// 
// 输出
// 返回当前时间
// result:{
// 	idx:   
// 	time:   
// }
		public int m_MailID;
		public long m_Time;
		
		public ReadMailMsg()
			: base("mail/read") // 读取玩家的某邮件（包含内容）
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				// The mail is identified by its 1-based index.
				serializer.Serialize("index", ref m_MailID);
			}
			else
			{
				// The reply echoes the index. Both fields are reset so a missing key reads as 0.
				m_MailID = 0;
				serializer.Serialize("index", ref m_MailID);
				m_Time = 0;
				serializer.Serialize("time", ref m_Time);
			}
			
			return true;
		}
	}
	
	
	/// <summary>
	/// 获得指定邮件的附件
	/// </summary>
	public class GetAttachmentMsg : WebMsg
	{
// 		
// 		 输入
// idx                 _第一封mail idx=1
// 
// 
// 输出
// result
// 附件获取正常          0
// 附件获取失败 1
// 附件已经获取          2
// 填写了错误的index    3
// 邮件中没有附件，不需要后续处理   4
// 
		public int m_MailID;
		
		public AttachmentResult m_Result = AttachmentResult.OtherFault;
		
		public GetAttachmentMsg()
			: base("mail/attachment") //获得指定邮件的附件
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		override public bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				// Only the 1-based index is sent.
				serializer.Serialize("index", ref m_MailID);
			}
			else
			{
			}
			
			return true;
		}
	}

	/// <summary>
	/// 删除玩家的某个邮件
	/// </summary>
	public class DeleteMailMsg : WebMsg
	{
// 		
// 		 输入
// index              第一封mail idx=1
// 
// 
// 
// 输出
// result             true 删除成功  false 删除失败

		public int m_MailID;
		
		public bool m_Result;
		
		public DeleteMailMsg()
			: base("mail/delete") // 删除玩家的某个邮件
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		public override bool Serialize(GUtJsSerializer serializer)
		{
			if (serializer.WriteMode)
			{
				serializer.Serialize("index", ref m_MailID);
			}
			else
			{
				// Reset so a reply without "result" reads as a failed delete.
				m_MailID = 0;
				serializer.Serialize("index", ref m_MailID);
				m_Result = false;
				serializer.Serialize("result", ref m_Result);
			}
			
			return true;
		}
	}

	/// <summary>
	/// 写文件发送邮件
	/// </summary>
	public class SendMailMsg : WebMsg
	{
// 		输入
// receiver
// 收件人名字
// context
// 邮件内容
// 
// 
// 输出
// result             0 发送成功
// 发送的目标不存在    1
// 输入空串           10  2
// 输入纯空格         11  2
// 内容为空串         12  3
// 内容为空格         13  3
// 内容超出字数限制    4
// 发送目标不是好友    5
// Context过长                 9
		public int m_ReceiverID;
		public string m_ReceiverName = string.Empty;
		public string m_Content = string.Empty;
		
		public SendMailMsg() 
			: base("mail/sendMail") // 写文件发送邮件
		{
		}
		
		/// <summary>
		/// 序列化
		/// </summary>
		/// <param name="serializer"></param>
		public override bool Serialize(GUtJsSerializer serializer)
		{
			// Sends receiver id and name together with the content. No reply fields are read.
			if (serializer.WriteMode)
			{
				serializer.Serialize("receiverID", ref m_ReceiverID);
				serializer.Serialize("receiverName", ref m_ReceiverName);
				serializer.Serialize("content", ref m_Content);
			}
			
			return true;
		}
	}
}
