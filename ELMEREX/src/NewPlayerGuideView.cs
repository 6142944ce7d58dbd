/*
 * Drives the new-player guide overlay from GuideManager.CurrentId. Every frame, UpdateView looks
 * up the guide config for the current id and rewrites the content and tips only when the id has
 * changed. It also sets pointer raycasting, shows or hides each mask from the config's mask array,
 * and places named masks next to a scene object using the location's JSON offsets. The pointer
 * click always advances the guide, while a mask click advances it only when enable_collider is 2.
 * The button closes the guide fight views and destroys the current battle before advancing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using protobuf;
using ELMEREX;
using fastJSON;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class NewPlayerGuideView : BaseView  {

      Presenter presenter;

      MaskableGraphic _point;

      public GuideRoot Root;

      public Sequence Seq;

      /// <summary>
      /// Starts at -1, so the first id seen always counts as a change and fills the texts.
      /// </summary>
      private int _lastId = -1;

      public override bool Init(string name, Presenter pre, UIViewRoot root)
      {
         Root = root as GuideRoot;
         presenter = pre;
         InitOnce();
        // InitOnce reads Root, so Root must be assigned before it runs.
        return base.Init(name, pre, root);
      }

      void InitOnce()
      {
         ViewOpenEvent += OnViewOpen;
         ViewCloseEvent += OnViewClose;

         // Plain assignment replaces any handler already attached to these objects.
         EventTriggerListener.Get(Root.objs[1]).onClick = OnPointerClick;
         EventTriggerListener.Get(Root.Mask[0]).onClick = OnMaskClick;
         EventTriggerListener.Get(Root.objs[2]).onClick = OnButtonClick;
      }

      void Init()
      {
         _point = Root.objs[1].GetComponent<MaskableGraphic>();
         // Every open starts with all masks hidden until the next UpdateView shows the configured
         // ones.
         for (int i = 0; i < Root.Mask.Length; i++)
         {
             Root.Mask[i].SetActive(false);
         }
      }

      void OnViewOpen(BaseView v)
      {
         Init();
      }

      void OnViewClose(BaseView v)
      {
          
      }

      void OnButtonClick(GameObject go)
      {
          FightPresent fp = PresenterMgr.Instance.GetPresenter<FightPresent>("fight");
          GuideFightPresent gfp = PresenterMgr.Instance.GetPresenter("guidefight") as GuideFightPresent;
          gfp.CloseAllView();
          BattleManager.Instance.CurrentBattle.OnDestroy();
          // The battle is destroyed and its reference cleared before Next, so the next step starts
          // with no current battle.
          BattleManager.Instance.CurrentBattle = null;
          GuideManager.Instance.Next();
      }

      public void UpdateContent(config_new_player_guide table)
      {

      }

      void OnMaskClick(GameObject go)
      {
          config_new_player_guide table = null;
          var id = GuideManager.Instance.CurrentId;
          if (Data.NewPlayerGuides.TryGetValue(id, out table))
          {
              if (table.enable_collider == 2)
              {
                  GuideManager.Instance.Next();
              }
          }
      }

      void OnPointerClick(GameObject go)
      {
          GuideManager.Instance.Next();
      }

      GameObject GetMaskGo(string name)
      {
          for (int i = 0; i < Root.Mask.Length; i++)
          {
              if (Root.Mask[i].name == name)
              {
                  return Root.Mask[i];
              }
          }
          return null;
      }

      public override void UpdateView(float deltatime)
      {
          base.UpdateView(deltatime);

          var id = GuideManager.Instance.CurrentId;
          // An id of 0 means no active step: nothing is updated and _lastId is left as it was.
          if (id != 0)
          {
              config_new_player_guide table = null;
              if (Data.NewPlayerGuides.TryGetValue(id, out table))
              {
                  if (_lastId != id)
                  {
                      Root.Content.SetText("guide_" + id);

                      if (string.IsNullOrEmpty(table.tips))
                      {
                          Root.Tips.text = string.Empty;
                      }
                      else
                      {
                          Root.Tips.SetText(table.tips);
                      }

                  }
                  // The pointer takes clicks only when enable_collider is 1.
                  _point.raycastTarget =  table.enable_collider == 1;

                  for (int i = 0; i < Root.Mask.Length; i++)
                  {
                      // table.mask runs parallel to Root.Mask and needs at least as many entries;
                      // SetActive is called only when the state differs.
                      bool status = table.mask[i] == 1;
                      if (Root.Mask[i].activeInHierarchy != status)
                      {
                          Root.Mask[i].SetActive(status);
                      }
                  }

                  config_guide_location location = GuideManager.Instance.GetLocation(table.id);
                  if (location != null)
                  {
                      GameObject target = GameObject.Find(location.path);
                      if (target != null)
                      {
                          // The offset is a JSON object keyed by mask name. Each value is a list
                          // of objects with optional "P", "R" and "S" entries, each holding x, y
                          // and z; for example {"name":[{"P":{"x":0,"y":1,"z":0}}]} puts that mask
                          // one unit above the target.
                          Dictionary<string, object> dic = fastJSON.JSON.Parse(location.offset) as Dictionary<string, object>;
                          foreach (KeyValuePair<string, object> kvp in dic)
                          {
                              GameObject go = GetMaskGo(kvp.Key);
                              List<object> futures = kvp.Value as List<object>;
                              for (int i = 0; i < futures.Count; i++)
                              {
                                  Dictionary<string, object> dic2 = futures[i] as Dictionary<string, object>;
                                  if (dic2.ContainsKey("P"))
                                  {
                                      Dictionary<string, object> pos = dic2["P"] as Dictionary<string, object>;
                                      Vector3 v = new Vector3(System.Convert.ToSingle(pos["x"]), System.Convert.ToSingle(pos["y"]), System.Convert.ToSingle(pos["z"]));
                                      if (location.type == 0)
                                      {
                                          // Type 0 targets live in the scene seen by CubeCamera.
                                          // The position is projected to screen space, then back
                                          // through the UI camera, with z flattened to 0 before
                                          // the offset is added.
                                          Vector3 v2 = SceneAnims.Instance.CubeCamera.WorldToScreenPoint(target.transform.position);
                                          Vector3 v3 = UIManager.Instance.uiCamera.ScreenToWorldPoint(v2);
                                          v3.z = 0f;
                                          go.transform.position = v3 + v;
                                      }
                                      else if (location.type == 1)
                                      {
                                          // Type 1 targets are already in UI space, so the offset
                                          // is added to their world position directly.
                                          go.transform.position = target.transform.position + v;
                                      }
                                  }
                                  if (dic2.ContainsKey("R"))
                                  {
                                      Dictionary<string, object> rota = dic2["R"] as Dictionary<string, object>;
                                      Vector3 v = new Vector3(System.Convert.ToSingle(rota["x"]), System.Convert.ToSingle(rota["y"]), System.Convert.ToSingle(rota["z"]));
                                      // Rotation and scale are absolute values from the config and
                                      // do not depend on the target.
                                      go.transform.localEulerAngles = v;
                                  }
                                  if (dic2.ContainsKey("S"))
                                  {
                                      Dictionary<string, object> scale = dic2["S"] as Dictionary<string, object>;
                                      Vector3 v = new Vector3(System.Convert.ToSingle(scale["x"]), System.Convert.ToSingle(scale["y"]), System.Convert.ToSingle(scale["z"]));
                                      go.transform.localScale = v;
                                  }
                              }
                          }
                      }
                  }
              }
              // The id is recorded even when no config entry exists, so texts refresh only on the
              // next id change.
              _lastId = id;
          }
      }
}
