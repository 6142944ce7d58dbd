/*
 * Shows reward notices: each ShowGetRewardView overload turns its input into reward items, stores
 * them with the "GetRewardItem" message and opens the notice view. CheckSendMessage sends the
 * stored message and then clears it, so it goes out once. Saving again before that overwrites the
 * earlier message.
 */
using System.Collections.Generic;
using UnityEngine;

public class NoticePresent : Presenter
{
    public string message;
    public KeyValuesUpdate keyValue;

    public override bool Open()
    {
        return true;
    }

    private void SaveMessage(string mes, KeyValuesUpdate kvu)
    {
        message = mes;
        keyValue = kvu;
    }

    /// <summary>
    /// Does nothing unless both a message and its payload are pending.
    /// </summary>
    public void CheckSendMessage()
    {
        if(string.IsNullOrEmpty(message) == false && keyValue != null)
        {
            MessageCenter.SendMessage(message, keyValue);
            message = null;
            keyValue = null;
        }
    }

    /// <summary>
    /// Each key becomes base_id and each value becomes num. Unlike the other overloads, an empty
    /// list still opens the notice view.
    /// </summary>
    public void ShowGetRewardView(protobuf.pbKvs pb)
    {
        if (pb != null)
        {
            List<protobuf.pbRewardItem> ll = new List<protobuf.pbRewardItem>();
            protobuf.pbRewardItem pri = null;
            for (int i = 0; i < pb.list.Count; i++)
            {
                pri = new protobuf.pbRewardItem();
                pri.base_id = pb.list[i].key.GetValueOrDefault();
                pri.num = pb.list[i].value.GetValueOrDefault();
                ll.Add(pri);
            }
            SaveMessage("GetRewardItem", new KeyValuesUpdate(string.Empty, ll));
            OpenView("notice");
        }
    }

    public void ShowGetRewardView(protobuf.pbRewardItemList pb)
    {
        if (pb != null && pb.reward_list != null && pb.reward_list.Count > 0)
        {
            SaveMessage("GetRewardItem", new KeyValuesUpdate(string.Empty, pb.reward_list));
            OpenView("notice");
        }
    }

    public void ShowGetRewardView(List<protobuf.pbRewardItem> pb)
    {
        if (pb != null && pb.Count > 0)
        {
            SaveMessage("GetRewardItem", new KeyValuesUpdate(string.Empty, pb));
            OpenView("notice");
        }
    }

    /// <summary>
    /// Each row is read as [item id, count], so a row {101, 5} becomes base_id 101 and num 5.
    /// </summary>
    public void ShowGetRewardView(int[][] reward)
    {
        if (reward == null || reward.Length == 0)
        {
            return;
        }
        List<protobuf.pbRewardItem> ll = new List<protobuf.pbRewardItem>();
        for (int i = 0; i < reward.Length; i++)
        {
            protobuf.pbRewardItem pri = new protobuf.pbRewardItem();
            pri.base_id = reward[i][0];
            pri.num = reward[i][1];
            ll.Add(pri);
        }
        SaveMessage("GetRewardItem", new KeyValuesUpdate(string.Empty, ll));
        OpenView("notice");
    }

}
