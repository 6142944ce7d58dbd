/*
 * A popup view that asks its presenter to check and send a message each time it opens, and that
 * shows the rewards carried by "GetRewardItem" messages. A reward message turns on a panel, clears
 * the reward container and merges entries with the same item id into one total. It then clones one
 * cell per distinct id, taking the icon from the data table chosen by that id's type.
 */
using System.Collections.Generic;
using protobuf;
using UnityEngine;

public class NoticeView : BaseView
{
	private NoticePresent _present;

	public NoticeView(){}


	public override bool Init(string name, Presenter pre, UIViewRoot root)
	{
		var result = base.Init(name, pre, root);
		_present = pre as NoticePresent;
		InitOnce();
		return result;
	}

	private void InitOnce()
	{
		ViewOpenEvent += OnViewOpen;
		ViewCloseEvent += OnViewClose;

		// Added once here and removed in Destroy, so rewards are handled while the view exists,
		// even when it is closed.
		MessageCenter.AddMsgListener("GetRewardItem",InitRewardView);
		
		RigisterButtonObjectEvent(root.GetGO("Close"), ClickBg);
	}

	private void OnViewOpen(BaseView v)
	{
		Init();
	}

	private void OnViewClose(BaseView v)
	{
		
	}
	
	private void Init()
	{
		_present.CheckSendMessage();
	}

	protected override bool InitializeView()
	{
		return base.InitializeView();
	}

	public override void Open()
	{
		base.Open();
	}

	private void ClickBg(GameObject go)
	{
		Close();
	}

	public void InitRewardView(KeyValuesUpdate kvu){
		if(kvu.Values == null)
			return;
		root.objs[0].SetActive(true);
		// The merge loop below removes entries from this same list, so the message's list is empty
		// afterwards.
		List<pbRewardItem> list = kvu.Values as List<pbRewardItem>;
		Transform parent = root.objs[1].transform;
		GameUtil.ReuseDestroyObj(parent, true);
		ItemChildren ic = null;
		int item_id = 0;
		int num = 0;
		// For example, [5×2, 7×1, 5×3] gives id 5 with 5 on the first pass and id 7 with 1 on the
		// second.
		while (list.Count > 0) {
			item_id = list [0].base_id.Value;
			num = list [0].num.Value;
			list.RemoveAt (0);

			int i = 0;
			while (i < list.Count) {
				if (list [i].base_id.Value == item_id) {
					num = num + list [i].num.Value;
					list.RemoveAt (i);
				} else {
					i++;
				}
			}
			// An id whose type matches no case gets no cell.
			switch(GameUtil.GetType(item_id)){
			case ShopType.Item:
				// Each branch differs only in the data table and icon field it reads.
				ic = GameUtil.CloneReuseObject (parent, item_id + string.Empty, null).GetComponent<ItemChildren> ();
				ic.imgList[0].sprite = ResourceManager.Instance.LoadSprite ("ui/common",Data.Items [item_id].big_icon);
				ic.textList[0].text = num + string.Empty;
				break;
			case ShopType.Hero:
				ic = GameUtil.CloneReuseObject (parent, item_id + string.Empty, null).GetComponent<ItemChildren> ();
				ic.imgList [0].sprite = ResourceManager.Instance.LoadSprite ("ui/common",Data.Players [item_id].small_photo);
				ic.textList[0].text = num + string.Empty;
				break;
			case ShopType.Tower:
				ic = GameUtil.CloneReuseObject (parent, item_id + string.Empty, null).GetComponent<ItemChildren> ();
				ic.imgList [0].sprite = ResourceManager.Instance.LoadSprite ("ui/common",Data.Towers [item_id].small_photo);
				ic.textList[0].text = num + string.Empty;
				break;
			case ShopType.Dice:
				ic = GameUtil.CloneReuseObject (parent, item_id + string.Empty, null).GetComponent<ItemChildren> ();
				ic.imgList [0].sprite = ResourceManager.Instance.LoadSprite ("ui/common",Data.Fight_dices [item_id].small_photo);
				ic.textList[0].text = num + string.Empty;
				break;
			case ShopType.Skin:
				ic = GameUtil.CloneReuseObject (parent, item_id + string.Empty, null).GetComponent<ItemChildren> ();
				ic.imgList [0].sprite = ResourceManager.Instance.LoadSprite ("ui/common", Data.Player_skins [item_id].icon);
				ic.textList[0].text = num + string.Empty;
				break;
			case ShopType.Consume:
				ic = GameUtil.CloneReuseObject (parent, item_id + string.Empty, null).GetComponent<ItemChildren> ();
				ic.imgList [0].sprite = ResourceManager.Instance.LoadSprite ("ui/common",Data.Consume_props [item_id].icon);
				ic.textList[0].text = num + string.Empty;
				break;
			}
		}
		// Plays once after all cells are built, even when the list was empty.
		SoundMgr.Instance.PlaySoundEffect (30014);
	}
	private void ClickGoShowTips(GameObject go)
	{
	}

	public override void Destroy(){
		MessageCenter.RemoveMsgListener("GetRewardItem",InitRewardView);
		base.Destroy();
	}
}
