// Stand-in for the game server's mail answers.
using System.Collections.Generic;
using protobuf;

namespace GameServer
{
    /// <summary>
    /// 18003 read, 18004 claim, 18005 delete, 18006 claim all, 18007 delete all; changes go out as 18002.
    /// read_status 1 unread / 2 read; recv_status 1 unclaimed / 2 claimed (0 for mails without items).
    /// The list itself (18001) is pushed at login.
    /// </summary>
    public static class MailHandlers
    {
        public static void Register(Server server)
        {
            server.Handlers[18003] = Read;
            server.Handlers[18004] = Claim;
            server.Handlers[18005] = Delete;
            server.Handlers[18006] = ClaimAll;
            server.Handlers[18007] = DeleteAll;
        }

        /// <summary>Adds a mail; items are pairs of item id and count.</summary>
        public static pbMail Add(User user, string title, string content, params int[] items)
        {
            pbMail mail = new pbMail();
            mail.id = user.NextMailId++;
            mail.send_timestamp = Server.Now();
            mail.title = title;
            mail.content = content;
            for (int i = 0; i + 1 < items.Length; i += 2)
            {
                pbRewardItem item = new pbRewardItem();
                item.base_id = items[i];
                item.num = items[i + 1];
                mail.item_list.Add(item);
            }
            mail.read_status = 1;
            mail.recv_status = items.Length > 0 ? 1 : 0;
            user.Mails.Add(mail);
            return mail;
        }

        private static pbMail Find(Request r)
        {
            int? id = r.Read<pbId32>().id;
            return r.User == null ? null : r.User.Mails.Find(m => m.id == id);
        }

        private static pbMail Status(pbMail mail)
        {
            pbMail change = new pbMail();
            change.id = mail.id;
            change.read_status = mail.read_status;
            change.recv_status = mail.recv_status;
            return change;
        }

        private static void Read(Request r)
        {
            pbMail mail = Find(r);
            if (mail == null)
            {
                Lobby.Fail(r);
                return;
            }
            mail.read_status = 2;
            pbMailChange change = new pbMailChange();
            change.update_list.Add(Status(mail));
            r.Reply(18003);
            r.Reply(18002, change);
        }

        private static void Claim(Request r)
        {
            pbMail mail = Find(r);
            if (mail == null || mail.recv_status != 1)
            {
                Lobby.Fail(r);
                return;
            }
            pbMailChange change = new pbMailChange();
            Lobby.Changes changes = new Lobby.Changes(r.User);
            ClaimMail(mail, change, changes);
            r.Reply(18002, change);
            changes.Send(r);
            r.Reply(18004);
        }

        private static void ClaimMail(pbMail mail, pbMailChange change, Lobby.Changes changes)
        {
            foreach (pbRewardItem item in mail.item_list)
                Lobby.Give(changes.User, item.base_id.GetValueOrDefault(), item.num.GetValueOrDefault(), changes);
            mail.read_status = 2;
            mail.recv_status = 2;
            change.update_list.Add(Status(mail));
        }

        private static void Delete(Request r)
        {
            pbMail mail = Find(r);
            if (mail == null)
            {
                Lobby.Fail(r);
                return;
            }
            r.User.Mails.Remove(mail);
            pbMailChange change = new pbMailChange();
            change.delete_list.Add(Status(mail));
            r.Reply(18002, change);
            r.Reply(18005);
        }

        private static void ClaimAll(Request r)
        {
            List<pbMail> mails = r.User == null ? new List<pbMail>() : r.User.Mails.FindAll(m => m.recv_status == 1);
            if (mails.Count == 0)
            {
                Lobby.Fail(r);
                return;
            }
            pbMailChange change = new pbMailChange();
            Lobby.Changes changes = new Lobby.Changes(r.User);
            foreach (pbMail mail in mails)
                ClaimMail(mail, change, changes);
            r.Reply(18002, change);
            changes.Send(r);
            r.Reply(18006);
        }

        /// <summary>Deletes what the client's "delete read" button means: claimed mails, and read mails without items.</summary>
        private static void DeleteAll(Request r)
        {
            if (r.User == null)
            {
                Lobby.Fail(r);
                return;
            }
            pbMailChange change = new pbMailChange();
            foreach (pbMail mail in r.User.Mails.FindAll(m => m.item_list.Count > 0 ? m.recv_status != 1 : m.read_status != 1))
            {
                r.User.Mails.Remove(mail);
                change.delete_list.Add(Status(mail));
            }
            r.Reply(18002, change);
            r.Reply(18007);
        }
    }
}
