/*
 * Shows the mailbox: a list of mail rows, a detail panel for one mail with its title, body and
 * reward icons, and buttons to claim or delete a single mail or to act on all mails. Open
 * subscribes to the update_mail and delete_mail messages and rebuilds the list; Close removes
 * those listeners. Requests go to MailPresent, and the rows and detail panel are refreshed by the
 * message handlers and by CurEmailReflesh and HideCurEmail. Mail state is read from two flags: for
 * a mail with items, recv_status 1 means its rewards can be claimed; for a mail without items,
 * read_status 1 means it is still pending.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using protobuf;
namespace ELMEREX
{
    public class MailView : BaseView
    {
        MailPresent msPresent;

        RawImage _gosssEff;

        Transform page;
        int maxPage = 0;
        int curPageIndex = 0;

        List<int> pageIndex;


        GameObject leftBtn;
        GameObject rightBtn;

        /// <summary>
        /// Fetched from the presenter on the first Open only and reused by later opens; every
        /// lookup by curEmailId searches this list.
        /// </summary>
        List<pbMail> mails;

       /// <summary>
       /// Id of the mail in the detail panel, parsed from the clicked row's GameObject name.
       /// </summary>
       int curEmailId;

        UIViewRoot contentRoot;
        public MailView()
        {

        }

        public override void Open()
        {
            base.Open();

            // Listeners are added on each Open and removed in Close, so every Open needs a
            // matching Close to avoid registering the handlers twice.
            MessageCenter.AddMsgListener("update_mail", UpdateMail);

            MessageCenter.AddMsgListener("delete_mail", DeleteMail);

            if (mails == null)
            {
                mails = msPresent.GetMails();
            }

            // Six mails per page: 13 mails gives CeilToInt(2.17) = 3 pages, and pageIndex then
            // lists pages 1 to 3, capped at five entries.
            maxPage = Mathf.CeilToInt(mails.Count * 1.0f / 6.0f);

            pageIndex = new List<int>();

            for (int i = 1; i <= Mathf.Min(maxPage,5); i++)
            {
                pageIndex.Add(i);
            }

            curPageIndex = 0;

            InitAllMail();
           


        }

        public override void Close()
        {
            MessageCenter.RemoveMsgListener("update_mail", UpdateMail);

            MessageCenter.RemoveMsgListener("delete_mail", DeleteMail);
            base.Close();
        }

        /// <summary>
        /// Runs when the view is built. The nested content root is the detail panel; it is
        /// initialised here and hidden until a mail row is clicked.
        /// </summary>
        protected override bool InitializeView()
        {
            msPresent = (MailPresent)_presenter;
             contentRoot = root.GetGO("content").GetComponent<UIViewRoot>();
            contentRoot.gameObject.SetActive(false);
            contentRoot.Init();

            RigisterButtonObjectEvent(root.GetGO("CloseBtn"), ClickCloseBtn);
            RigisterButtonObjectEvent(root.GetGO("delete"), ClickDeleteAllReadBtn);
            RigisterButtonObjectEvent(root.GetGO("get"), ClickOneGetBtn);

            RigisterButtonObjectEvent(contentRoot.GetGO("get"), ClickEmailGet);

            RigisterButtonObjectEvent(contentRoot.GetGO("CloseBtn"), ClickCloseContentBtn);

            RigisterButtonObjectEvent(contentRoot.GetGO("delete"), ClickEmailDelete);
            return base.InitializeView();
        }

        void ClickEmailGet(GameObject go)
        {

            // Rewards are requested only when the mail has items and recv_status is 1, the same
            // condition that shows the panel's get button.
            pbMail mail=mails.Find((m)=> { return m.id.Value == curEmailId; });

            if(mail.item_list.Count>0&&mail.recv_status==1)
            {
                msPresent.SendEmailReward(curEmailId);
            }
        }



        void ClickEmailDelete(GameObject go)
        {
            // The delete request is sent only if the current id still matches a mail in the list.
            pbMail mail = mails.Find((m) => { return m.id.Value == curEmailId; });
            if (mail != null)
            {
                msPresent.SendEmailDelete(mail.id.Value);
            }
        }

        void OnEmailClick(GameObject go)
        {
            // InitAllMail names each row after its mail id, so the name parses back to the id.
            int id= int.Parse(go.name);
            curEmailId= id;

            RefleshCurEmail();

        }

        void RefleshCurEmail()
        {
            contentRoot.gameObject.SetActive(true);
            pbMail mail = mails.Find((m) => { return m.id.Value == curEmailId; });

            // A read_status of 1 sends a read request each time the mail is opened in that state.
            if (mail.read_status == 1)
            {
                //设置当前邮件为已读。
                msPresent.SendEmailRead(curEmailId);
            }
            contentRoot.allItemChildren[0].textList[0].text = mail.title;
            contentRoot.allItemChildren[0].textList[1].text = mail.content;

            ContentSizeFitter sizeFitter = contentRoot.allItemChildren[0].textList[1].GetComponent<ContentSizeFitter>();
             // Forces the body text's layout height now, so the container below can copy it in the
             // same frame, with its width offset set to 0.
             sizeFitter.SetLayoutVertical();

            (contentRoot.allItemChildren[0].objList[0].transform as RectTransform).sizeDelta = new Vector2(0,(contentRoot.allItemChildren[0].textList[1].transform as RectTransform).sizeDelta.y);

            Transform target = contentRoot.GetGO("reward_list").transform;
            // Recycles the previous mail's reward icons before new ones are cloned.
            GameUtil.ReuseDestroyObj(target);


            if (mail.item_list.Count > 0)
            {
                // Get and delete are shown one at a time. m_ready is true when recv_status is not
                // 1, and it turns on each reward icon's objList[0] marker.
                bool m_ready = false;
                if (mail.recv_status == 1)
                {
                    contentRoot.GetGO("get").SetActive(true);
                    contentRoot.GetGO("delete").SetActive(false);
                    m_ready = false;


                }
                else
                {
                    contentRoot.GetGO("get").SetActive(false);
                    contentRoot.GetGO("delete").SetActive(true);
                    m_ready = true;
                }


                ItemChildren ic=null;

               int _id=0;
                for (int i = 0; i < mail.item_list.Count; i++)
                {
                     _id = mail.item_list[i].base_id.GetValueOrDefault();
                    // GameUtil.GetType decides which data table the base id belongs to. Each
                    // branch clones an icon named after the id and loads its sprite from that
                    // table.
                    switch (GameUtil.GetType(_id))
                    {
                        case ShopType.Item:
                            ic = GameUtil.CloneReuseObject(target, _id + "").GetComponent<ItemChildren>();
                            ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Items[_id].big_icon);
                            break;
                        case ShopType.Hero:
                            ic = GameUtil.CloneReuseObject(target, _id + "").GetComponent<ItemChildren>();
                            ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Players[_id].small_photo);
                            break;
                        case ShopType.Tower:
                            ic = GameUtil.CloneReuseObject(target, _id + "").GetComponent<ItemChildren>();
                            ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Towers[_id].small_photo);
                            break;
                        case ShopType.Dice:
                            ic = GameUtil.CloneReuseObject(target, _id + "").GetComponent<ItemChildren>();
                            ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Fight_dices[_id].small_photo);
                            break;
                        case ShopType.Skin:

                            ic = GameUtil.CloneReuseObject(target, _id + "").GetComponent<ItemChildren>();

                            ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Player_skins[_id].icon);
                            break;
                        case ShopType.Consume:
                            ic = GameUtil.CloneReuseObject(target, _id + "").GetComponent<ItemChildren>();
                            ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite("ui/common", Data.Consume_props[_id].icon);
                            break;

                    }


                    // The quantity is shown as text; a missing num shows 0.
                    ic.textList[0].text = mail.item_list[i].num.GetValueOrDefault() + "";
                    ic.objList[0].SetActive(m_ready);


                }

            }
            else
            {
                contentRoot.GetGO("get").SetActive(false);
                contentRoot.GetGO("delete").SetActive(true);
            }


        }

        void OnItemClick(GameObject go)
        {
            int index = int.Parse(go.name);
        }

        public void ShowAllReward()
        {

        }

        void ClickDeleteAllReadBtn(GameObject go)
        {
            bool _send = false;
            for(int i=0;i<mails.Count;i++)
            {
                // Skips mails still waiting on the player: mails with items and recv_status 1, or
                // without items and read_status 1. Finding any other mail means something can be
                // deleted, so the delete-all request is sent. A list where every mail is pending
                // sends nothing.
                if(mails[i].item_list.Count>0&& mails[i].recv_status == 1|| (mails[i].item_list.Count == 0 && mails[i].read_status == 1))
                {
                    continue;
                }
                else
                {
                    _send = true;
                    break;
                }
            }


            if(!_send)
            {
                return;
            }


            msPresent.SendEmailsDelete();
        }

        void ClickOneGetBtn(GameObject go)
        {
            bool _send = false;
            for (int i = 0; i < mails.Count; i++)
            {
                // The claim-all request goes out only if some mail has items with recv_status 1;
                // an empty list sends nothing.
                if (mails[i].item_list.Count > 0 && mails[i].recv_status == 1)
                {
                    _send = true;
                    break;
                }
            }

            if (!_send)
            {
                return;
            }

            msPresent.SendEmailsReward();
        }



        internal void CurEmailReflesh()
        {
            pbMail mail = mails.Find((m) => { return m.id.Value == curEmailId; });
            // Re-renders the detail panel for the current curEmailId.
            RefleshCurEmail();
        }

        internal void HideCurEmail()
        {

            // The detail panel is hidden only while the view is open.
            if(IsOpen)
            {
                contentRoot.gameObject.SetActive(false);
            }
        }

  

        //关闭
        void ClickCloseBtn(GameObject go)
        {
            Close();
        }


        void ClickCloseContentBtn(GameObject go)
        {
            contentRoot.gameObject.SetActive(false);
        }

        /// <summary>
        /// Handler for update_mail: it finds the row named after the mail id under mail_list and
        /// refreshes only its state marker.
        /// </summary>
        void UpdateMail(KeyValuesUpdate kvu)
        {
            if (kvu.Values != null)
            {
                pbMail mail = kvu.Values as pbMail;
                ItemChildren mailChild =root.GetGO("mail_list").transform.Find(mail.id.Value+"").GetComponent<ItemChildren>();
                UpdateMailInformation(mailChild, mail, true);

                root.GetGO("empty").SetActive(false);
            }
        }

        void DeleteMail(KeyValuesUpdate kvu)
        {
            if (kvu.Values != null)
            {
                pbMail mail = kvu.Values as pbMail;
                ItemChildren mailChild = root.GetGO("mail_list").transform.Find(mail.id.Value + "").GetComponent<ItemChildren>();
               
                // The row is hidden and renamed to destroy, so later lookups by id no longer find
                // it. The empty placeholder shows only if the mails list is already empty at this
                // point.
                mailChild.gameObject.SetActive(false);

                mailChild.gameObject.name="destroy";
                if(mails.Count==0)
                {
                    root.GetGO("empty").SetActive(true);
                }
            }
        }

        void InitAllMail()
        {
            GameObject newGo = null;
            Transform target = root.GetGO("mail_list").transform;
            // Clears previously cloned rows, then clones one row per mail, named after its id, and
            // registers OnEmailClick on it. With no mails, only the empty placeholder shows.
            GameUtil.ReuseDestroyObj(target);

            if (mails.Count > 0)
            {
                for (int i = 0; i < mails.Count; i++)
                {
                    newGo = GameUtil.CloneReuseObject(target, mails[i].id.GetValueOrDefault() + "");

                    UpdateMailInformation(newGo.GetComponent<ItemChildren>(), mails[i]);
                    RigisterButtonObjectEvent(newGo, OnEmailClick);
                }

                root.GetGO("empty").SetActive(false);
            }
            else
            {

                root.GetGO("empty").SetActive(true);
            }

        }

        void UpdateMailInformation(ItemChildren ic, pbMail pb,bool _onlyState=false)
        {
            // objList[0] is shown for pending mails: no items with read_status 1, or items with
            // recv_status 1. With _onlyState set, the text fields are left unchanged.
            if (((pb.item_list.Count == 0 && pb.read_status == 1)) || (pb.item_list.Count > 0 && pb.recv_status == 1))
            {
                ic.objList[0].SetActive(true);
            }
            else
            {
                ic.objList[0].SetActive(false);
            }

            if (_onlyState)
            {
                return;
            }
            ic.textList[0].text = pb.title;
            ic.textList[3].text = pb.title;
            // The epoch is moved to 08:00, so times display as UTC+8: a send_timestamp of 0 shows
            // 1970-01-01 08:00:00.
            System.DateTime startTime = new System.DateTime(1970, 1, 1, 8, 0, 0, 0);
            System.DateTime nowTime = startTime.AddSeconds(pb.send_timestamp.GetValueOrDefault());

            // textList[2] gets the date as year-MM-dd and textList[1] the time as HH:mm:ss, each
            // field after the year padded to two digits.
            ic.textList[2].text = nowTime.Year + "-" + string.Format("{0:D2}", nowTime.Month) + "-" + string.Format("{0:D2}", nowTime.Day);
            ic.textList[1].text = string.Format("{0:D2}", nowTime.Hour) + ":" + string.Format("{0:D2}", nowTime.Minute) + ":" + string.Format("{0:D2}", nowTime.Second);
        }


        internal void EmailChange()
        {
            RefleshCurPage();
        }

        void RefleshCurPage()
        {
        }
    }
}
