/*
 * Exposes the mail list held by MailModel and forwards read, reward and delete requests to it,
 * both for single mails and in batches. CheckHaveNewMail scans the list and reports whether any
 * mail still needs the player's attention.
 */
using System.Collections.Generic;
using protobuf;

namespace ELMEREX
{
    public class MailPresent:Presenter
    {
        public override bool Open()
        {
            return true;
        }

        /// <summary>
        /// Returns the model's own list reference, so callers see later changes and their edits
        /// reach the model.
        /// </summary>
        public List<pbMail> GetMails()
        {
            return (model as MailModel).mails;
        }
        /// <summary>
        /// 发送请求邮件已读
        /// </summary>
        public void SendEmailRead(int id)
        {
            (model as MailModel).SendEmailRead(id);
        }
        /// <summary>
        /// 发送请求单封邮件领取奖励
        /// </summary>
        public void SendEmailReward(int id)
        {
            (model as MailModel).SendEmailReward(id);
        }
        /// <summary>
        /// 发送请求删除单封邮件
        /// </summary>
        public void SendEmailDelete(int id)
        {
            (model as MailModel).SendEmailDelete(id);
        }
        /// <summary>
        /// 发送批量领取邮件
        /// </summary>
        public void SendEmailsReward()
        {
            (model as MailModel).SendEmailsReward();
        }
        /// <summary>
        /// 发送批量删除邮件
        /// </summary>
        public void SendEmailsDelete()
        {
            (model as MailModel).SendEmailsDelete();
        }

        /// <summary>
        /// Returns true at the first mail with read_status 1, or at a mail with a non-empty
        /// item_list and recv_status 1. For example, a mail with read_status 0, two items and
        /// recv_status 1 returns true. A null or empty list returns false.
        /// </summary>
        public bool CheckHaveNewMail()
        {
            List<pbMail> mails = (model as MailModel).mails;
            if (mails != null)
            {
                for (int i = 0; i < mails.Count; i++)
                {
                    if (mails[i].read_status == 1)
                    {
                        return true;
                    }
                    else
                    {
                        if (mails[i].item_list != null && mails[i].item_list.Count > 0)
                        {
                            if (mails[i].recv_status == 1)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;

        }
    }


}
