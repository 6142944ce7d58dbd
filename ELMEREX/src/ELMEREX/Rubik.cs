/*
 * Keeps the runtime model of a 3×3 cube: 27 Cube objects found under one named scene object and
 * six Layer objects built from them, plus the rules that turn local drag input into server
 * commands and server updates into layer animations. Create must run before anything else, because
 * nearly every other method indexes the layer dictionary it fills. Client-side requests are
 * described by axis, direction and RotateLayer, server-side ones by a layer id and a clockwise
 * flag, and RubikDefine.RotateParams is scanned in one direction or the other to translate between
 * them. Local input sends commands through FightCmdMgr, except in Test battles where the layer
 * turns at once, while server-driven calls animate the matching Layer directly. The rest rebuilds
 * items, arrows, shields and buffs from a pbRubikCube snapshot and answers queries by handing them
 * to a layer or cube.
 */
using System;
using System.Collections.Generic;
using fastJSON;
using protobuf;
using UnityEngine;

namespace ELMEREX
{	
	/// <summary>
	/// 魔方
	/// </summary>
    public class Rubik
    {
        /// <summary>
        /// Name passed to GameObject.Find in Create to locate the root object whose children are
        /// the cube objects.
        /// </summary>
        private string _goName;
        /// <summary>
        /// Reused lookup key whose axis, direction and layer are overwritten by each client-side
        /// method before it scans RotateParams, so its contents only reflect the most recent call.
        /// </summary>
        private ClientRotateParam _clientRotate;
        /// <summary>
        /// Reused server-side lookup key; layertype and clockwise are overwritten by each
        /// server-driven method before scanning RotateParams.
        /// </summary>
        private ServerRotateParam _serverRotate;


        /// <summary>
        /// Keys 0 to 5 map to the layers built in Create; the field is null before Create and after
        /// Destroy, and most methods index it with no null check.
        /// </summary>
        private Dictionary<int, Layer> _allLayers; //6个面上的起始数据
        /// <summary>
        /// Filled in index order 0 to 26 by Create; a missing child object ends Create early with a
        /// partial list and no layers.
        /// </summary>
        public List<Cube> _allCubes;  //27个小方快的数据

        /// <summary>
        /// Each of the three UI directions maps to two axis/direction pairs chosen by the stand
        /// face in InitInteractInfo; a stand face other than 0, 1 or 2 leaves all three lists
        /// empty.
        /// </summary>
        public Dictionary<UIDirection, List<InteractInfo>> LayerUIInfo;

        /// <summary>
        /// Loaded on the first ShowRubikRotateEffect call and afterwards only switched on or off,
        /// never reloaded or destroyed here.
        /// </summary>
        private GameObject rotateRubikEffect = null;
        
        
        /// <summary>
        /// 玩家站立面
        /// </summary>
        private int _playerStand = 0;

        /// <summary>
        /// Only stores the scene object name; no cubes, layers or rotation keys exist until Create
        /// is called.
        /// </summary>
        public Rubik(string name)
        {
            _goName = name;
        }

        /// <summary>
        /// 重置同步信息
        /// </summary>
        public void ResetSyncInfo()
        {
            // Zeroing both counters makes the next RotateLayerAngle call start with no unsent
            // angle, so a sync is only triggered by rotation made after this reset.
            SyncAngle = 0;
            tempSync = 0;
        }

        public int PlayerStand
        {
            get {return _playerStand; }
        }

        /// <summary>
        /// The order matters: cubes first, then layers built from the full cube list, then the root
        /// turn, then per-cube and per-layer adjustment for the stand face, and finally the UI
        /// table that reads the stored stand face. If the root object is not found, the method
        /// returns with empty collections and LayerUIInfo is not built.
        /// </summary>
        public void Create(int standface )
        {
            _playerStand = standface;

            // Both keys start with the stand face already set; later calls only change the axis,
            // direction, layer, layertype and clockwise fields.
            _clientRotate = new ClientRotateParam(RotateAxis.X, RotateDirection.ClockWise, ELMEREX.RotateLayer.Layer0, _playerStand);
            _serverRotate = new ServerRotateParam(0, true, _playerStand);

            _allLayers = new Dictionary<int, Layer>();
            _allCubes = new List<Cube>();
            GameObject rootgo = GameObject.Find(_goName);
            if(rootgo == null){ return; }

            //构造小方块
            for(int i=0; i< 27; i ++)
            {
                // The child path is the prefix followed by the index, so index 5 looks up the
                // prefix followed by "5".
                string path = RubikDefine.CubePrefix + i;
                GameObject cubego = GoUtils.FindChild(rootgo.transform, path);
                // Returning here leaves the cubes found so far in the list but builds no layers,
                // so later indexing of the layer dictionary throws.
                if(cubego == null){ return; }
                Cube cube = new Cube();
                cube.Create(i, cubego);
                _allCubes.Add(cube);
            }
            for(int i=0;i<6;i++)
            {
                Layer layer = new Layer();
                // Each Layer receives the complete list of 27 cubes, which is why all cubes must
                // be created before the first layer.
                layer.Create(i,_allCubes);
                _allLayers[i] = layer;
            }

            // Stand face 1 turns the root 90 degrees about the right axis and then 90 degrees
            // about the down axis, both around the world origin; rotations do not commute, so
            // swapping the two calls gives a different orientation. Stand face 0 leaves the root
            // untouched.
            if(standface == 1)
            {
                rootgo.transform.RotateAround(Vector3.zero, Vector3.right, 90);
                rootgo.transform.RotateAround(Vector3.zero, Vector3.down, 90);
            }
            if(standface == 2)
            {
                // Stand face 2 uses the opposite signs on different axes: -90 degrees about
                // forward, then -90 degrees about down.
                rootgo.transform.RotateAround(Vector3.zero, Vector3.forward, -90);
                rootgo.transform.RotateAround(Vector3.zero, Vector3.down, -90);
            }

            for(int i=0;i<_allCubes.Count;i++)
            {
                // Runs after the root has been turned, so each cube adjusts for the same stand
                // face the root now shows.
                _allCubes[i].AdjustPosition(standface);
            }

            foreach(var item in _allLayers)
            {
                item.Value.AdjustDirection(standface);
            }

            InitInteractInfo();
        }
        /// <summary>
        /// Rebuilds the table from scratch on each call, adding exactly two InteractInfo entries
        /// per UI direction in a fixed order for the current stand face; callers may rely on that
        /// order when picking an entry by position.
        /// </summary>
        private void InitInteractInfo()
        {
            LayerUIInfo = new Dictionary<UIDirection, List<InteractInfo>>();

            LayerUIInfo[UIDirection.Top] = new List<InteractInfo>();
            LayerUIInfo[UIDirection.Left] = new List<InteractInfo>();
            LayerUIInfo[UIDirection.Right] = new List<InteractInfo>();

            if(_playerStand == 0)
            {
                LayerUIInfo[UIDirection.Top].Add(new InteractInfo(RotateAxis.Z, RotateDirection.ClockWise));
                LayerUIInfo[UIDirection.Top].Add(new InteractInfo(RotateAxis.X, RotateDirection.AntiClock));

                LayerUIInfo[UIDirection.Left].Add(new InteractInfo(RotateAxis.Y, RotateDirection.ClockWise));
                LayerUIInfo[UIDirection.Left].Add(new InteractInfo(RotateAxis.Z, RotateDirection.ClockWise));

                LayerUIInfo[UIDirection.Right].Add(new InteractInfo(RotateAxis.Y, RotateDirection.ClockWise));
                LayerUIInfo[UIDirection.Right].Add(new InteractInfo(RotateAxis.X, RotateDirection.AntiClock));

            }
            // For stand face 1 every entry is anticlockwise, unlike faces 0 and 2 which mix the
            // two directions.
            if (_playerStand == 1)
            {
                LayerUIInfo[UIDirection.Top].Add(new InteractInfo(RotateAxis.X, RotateDirection.AntiClock));
                LayerUIInfo[UIDirection.Top].Add(new InteractInfo(RotateAxis.Z, RotateDirection.AntiClock));

                LayerUIInfo[UIDirection.Left].Add(new InteractInfo(RotateAxis.Y, RotateDirection.AntiClock));
                LayerUIInfo[UIDirection.Left].Add(new InteractInfo(RotateAxis.Z, RotateDirection.AntiClock));

                LayerUIInfo[UIDirection.Right].Add(new InteractInfo(RotateAxis.X, RotateDirection.AntiClock));
                LayerUIInfo[UIDirection.Right].Add(new InteractInfo(RotateAxis.Y, RotateDirection.AntiClock));
            }

            if(_playerStand == 2)
            {
                LayerUIInfo[UIDirection.Top].Add(new InteractInfo(RotateAxis.Z, RotateDirection.AntiClock));
                LayerUIInfo[UIDirection.Top].Add(new InteractInfo(RotateAxis.X, RotateDirection.ClockWise));

                LayerUIInfo[UIDirection.Left].Add(new InteractInfo(RotateAxis.Z, RotateDirection.AntiClock));
                LayerUIInfo[UIDirection.Left].Add(new InteractInfo(RotateAxis.Y, RotateDirection.ClockWise));

                LayerUIInfo[UIDirection.Right].Add(new InteractInfo(RotateAxis.X, RotateDirection.ClockWise));
                LayerUIInfo[UIDirection.Right].Add(new InteractInfo(RotateAxis.Y, RotateDirection.ClockWise));
            }
        }

        /// <summary>
        /// Destroys layers before cubes and then nulls both collections; a second call finds both
        /// null and does nothing more. After this, most methods that index the layer dictionary
        /// throw, while UpdateLogic and CheckRotateException simply skip.
        /// </summary>
        public void Destroy()
        {
            if(_allLayers != null)
            {
                foreach(var item in _allLayers)
                {
                    item.Value.Destroy();
                }
                _allLayers.Clear();
            }
            _allLayers = null;

            if(_allCubes != null)
            {
                for(int i=0;i<_allCubes.Count;i++)
                {
                    _allCubes[i].Destroy();
                }
                _allCubes.Clear();
            }
            _allCubes = null;
        }

        /// <summary>
        /// Forwards the frame delta to each layer; cubes receive no update here, so any per-frame
        /// cube work has to happen through their layers.
        /// </summary>
        public void UpdateLogic(float delta)
        {
            if(_allLayers != null)
            {
                foreach(var item in _allLayers)
                {
                    item.Value.UpdateLogic(delta);
                }
            }
        }

        /// <summary>
        /// 检查是否需要强制结束魔方旋转
        /// </summary>
        public void CheckRotateException(int layer = -1)
        {
            
            // The argument names one layer to leave alone; the default -1 matches none of the keys
            // 0 to 5, so by default all six layers are forced to end their rotation.
            if(_allLayers != null)
            {
                foreach(var item in _allLayers)
                {
                    if (item.Key == layer)
                    {
                        continue;
                    }
                    item.Value.HandleRotateException();
                }
            }
        }

        /// <summary>
        /// Running signed total of angle already reported to the server, in the same sign
        /// convention as tempSync.
        /// </summary>
        private int SyncAngle;//已经发送的角度

        /// <summary>
        /// Running signed total of angle applied locally since the last ResetSyncInfo: clockwise
        /// drags subtract, anticlockwise drags add.
        /// </summary>
        private int tempSync;
        
        /// <summary>
        /// 按角度旋转
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="direction"></param>
        /// <param name="layer"></param>
        public void RotateLayerAngle(RotateAxis axis, RotateDirection direction, RotateLayer layer, int angle)
        {
            // In Test battles drag angles are ignored here; RotateLayer turns the layer locally
            // there instead.
            if (BattleManager.battleType == BattleType.Test)
            {
                return;
            }

            // The scratch key is filled and the table scanned; the break at the end of the
            // matching branch means only the first matching entry is used.
            _clientRotate.axis = axis;
            _clientRotate.direction = direction;
            _clientRotate.layer = layer;
            foreach (KeyValuePair<ClientRotateParam, ServerRotateParam> item in RubikDefine.RotateParams)
            {
                
                if (item.Key.Compare(_clientRotate))
                {
                    // The layer is chosen by the server-side layertype stored in the table entry,
                    // not by the RotateLayer value passed in.
                    Layer layerinfo = _allLayers[item.Value.layertype];

                    UserModel model = PresenterMgr.Instance.GetPresenter<UserPresent>("user").GetModel();
                    bool isActivateRotate = InputMgr.Instance.CheckRotateInput(model.GetUserId(), InputMgr.Instance.RotateIndex);
                    // When the current user's rotate input at the current RotateIndex is not
                    // active, every layer of the manager's cube instance is forced to end its
                    // rotation before this angle is applied.
                    if (isActivateRotate == false)
                    {
                        RubikMgr.Instance.RubikInstance.CheckRotateException();
                    }

                    float time = layerinfo.RotateAngle(axis, direction, item.Value.clockwise, angle);

                    // A layer that is no longer in its normal state hides the arrows on every
                    // non-background face.
                    if (layerinfo.IsNormal == false)
                    {
                        HideTripleEffect();
                    }

                    // Clockwise angles are counted as negative and anticlockwise as positive, so a
                    // clockwise drag of 40 lowers tempSync by 40.
                    int sangle = angle;
                    //采用角度补偿法 确定的角度
                    if (direction == RotateDirection.ClockWise)
                    {
                        sangle *= -1;
                    }

                    tempSync += sangle;

                    // The server is only told once local rotation drifts more than 3000 units from
                    // what was last sent. Example: SyncAngle 0 and drags totalling -3100 give
                    // lastangle -3100, which picks ClockWise and sends 3100; a total of -2900
                    // sends nothing.
                    if (Math.Abs(tempSync - SyncAngle) > 3000)
                    {
                        int lastangle = tempSync - SyncAngle;
                        // The net direction is recovered from the sign of the unsent difference,
                        // reversing the sign convention above; zero cannot reach here because the
                        // difference exceeds 3000.
                        if (lastangle > 0)
                        {
                            direction = RotateDirection.AntiClock;
                        }
                        else
                        {
                            direction = RotateDirection.ClockWise;
                        }
                        _clientRotate.direction = direction;
                        // A second lookup with the same axis and layer but the net direction, so
                        // the command carries the layertype and clockwise flag of the total
                        // movement rather than of the latest drag.
                        foreach (KeyValuePair<ClientRotateParam, ServerRotateParam> item2 in RubikDefine.RotateParams)
                        {
                            if (item2.Key.Compare(_clientRotate))
                            {
                                FightCmdMgr.Instance.ExecuteCommand(
                                    FightCmdMgr.AnswerType.Sync,
                                    Math.Abs(lastangle),
                                    item2.Value.layertype,
                                    item2.Value.clockwise
                                );
                                // The sent total is recorded only when a matching entry exists;
                                // otherwise the difference keeps growing and the next call tries
                                // again.
                                SyncAngle = tempSync;
                                break;
                            }
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// 按角度旋转
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="clockwise"></param>
        /// <param name="angle"></param>
        public void PassiveRotateAngle(int layer, bool clockwise, int angle)
        {
            // Server-driven: there is no Test check and no sync bookkeeping. The table is searched
            // by server parameters only to find the client axis and direction; the layer itself
            // comes straight from the argument.
            _serverRotate.layertype = layer;
            _serverRotate.clockwise = clockwise;
            foreach (KeyValuePair<ClientRotateParam, ServerRotateParam> item in RubikDefine.RotateParams)
            {

                if (item.Value.Compare(_serverRotate))
                {
                    Layer layerinfo = _allLayers[layer];
                    ClientRotateParam crp = item.Key;

                    layerinfo.RotateAngle(crp.axis, crp.direction, clockwise, angle);

                    if (layerinfo.IsNormal == false)
                    {
                        HideTripleEffect();
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// 旋转一个面
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="direction"></param>
        /// <param name="layer"></param>
        public void RotateLayer(RotateAxis axis, RotateDirection direction, RotateLayer layer, int angle = 0)
        {
            //如果滑动过长，以实际角度为准
            if (angle < 0)
            {
                // A nonzero angle overrides the caller's direction: negative forces AntiClock and
                // positive forces ClockWise, while zero keeps the direction given.
                direction = RotateDirection.AntiClock;
            }
            else if (angle > 0)
            {
                direction = RotateDirection.ClockWise;
            }
            _clientRotate.axis = axis;
            _clientRotate.direction = direction;
            _clientRotate.layer = layer;
            // There is no break, so every table entry matching the key is acted on; duplicate
            // entries would rotate or send more than once.
            foreach (KeyValuePair<ClientRotateParam, ServerRotateParam> item in RubikDefine.RotateParams)
            {
                
                
                if (item.Key.Compare(_clientRotate))
                {
                    // Only Test battles turn the layer here; otherwise a Spin command carrying the
                    // server layertype and clockwise flag is sent, and this method does not rotate
                    // the layer itself.
                    if (BattleManager.battleType == BattleType.Test)
                    {
                        Layer layerinfo = _allLayers[item.Value.layertype];
                        layerinfo.Rotate(axis, direction, item.Value.clockwise);
                    }
                    else
                    {
                        Layer layerinfo = _allLayers[item.Value.layertype];
                        FightCmdMgr.Instance.ExecuteCommand(
                            FightCmdMgr.AnswerType.Spin,
                            item.Value.layertype,
                            item.Value.clockwise
                        );
                    }
                }
            }
        }

        /// <summary>
        /// 取消旋转一个面
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="direction"></param>
        /// <param name="layer"></param>
        public void CancelRotateLayer(RotateAxis axis, RotateDirection direction, RotateLayer layer)
        {
            // Only sends CancelSpin commands for matching entries and never touches a layer; local
            // cancellation goes through CancelRotate.
            if (BattleManager.battleType == BattleType.Test)
            {
                return;
            }

            _clientRotate.axis = axis;
            _clientRotate.direction = direction;
            _clientRotate.layer = layer;
            foreach (KeyValuePair<ClientRotateParam, ServerRotateParam> item in RubikDefine.RotateParams)
            {
                
                if (item.Key.Compare(_clientRotate))
                {
                    FightCmdMgr.Instance.ExecuteCommand(FightCmdMgr.AnswerType.CancelSpin, item.Value.layertype, item.Value.clockwise);
                }
            }
        }

        /// <summary>
        /// 获取方向
        /// </summary>
        /// <param name="axis"></param>
        /// <param name="direction"></param>
        /// <param name="layer"></param>
        /// <returns></returns>
        public ServerRotateParam GetRotateParam(RotateAxis axis, RotateDirection direction, RotateLayer layer)
        {
            // Builds its own key instead of the shared scratch field, so calling this does not
            // disturb _clientRotate.
            ClientRotateParam ccp;
            ccp = new ClientRotateParam();
            ccp.axis = axis;
            ccp.direction = direction;
            ccp.layer = layer;

            foreach (KeyValuePair<ClientRotateParam, ServerRotateParam> item in RubikDefine.RotateParams)
            {
                if (item.Key.Compare(ccp))
                {
                    // Returns the first matching entry, in the table's enumeration order.
                    return item.Value;
                }
            }
            // With no match, the caller gets a new ServerRotateParam built from -1, true, -1
            // rather than null.
            ServerRotateParam defaultp = new ServerRotateParam(-1, true, -1);
            return defaultp;
        }

        /// <summary>
        /// 取消旋转
        /// </summary>
        /// <param name="layer">面</param>
        /// <param name="clockwise">是否顺时针</param>
        public void CancelRotate(int layer, bool clockwise)
        {
            // The table is only used to confirm that the layer/clockwise pair exists; the layer
            // cancelled is the one named by the argument, once for each matching entry.
            _serverRotate.layertype = layer;
            _serverRotate.clockwise = clockwise;

            foreach (KeyValuePair<ClientRotateParam, ServerRotateParam> item in RubikDefine.RotateParams)
            {
                
                if (item.Value.Compare(_serverRotate))
                {
                    Layer layerinfo = _allLayers[layer];
                    layerinfo.CancelRotate();
                }
            }
        }
        
        /// <summary>
        /// 旋转魔方
        /// </summary>
        /// <param name="layer">面</param>
        /// <param name="clockwise">是否顺时针</param>
        public void RotateLayer(int layer, bool clockwise, Action action = null)
        {
            // Server-driven counterpart of the angle methods; the optional action is handed to
            // Layer.Rotate for the first matching entry, and with no match the layer is not
            // rotated and the action is not passed on.
            _serverRotate.layertype = layer;
            _serverRotate.clockwise = clockwise;

            foreach(KeyValuePair<ClientRotateParam, ServerRotateParam> item in RubikDefine.RotateParams)
            {
                if (item.Value.Compare(_serverRotate))
                {
                    Layer layerinfo = _allLayers[layer];
                    ClientRotateParam crp = item.Key;
                    layerinfo.Rotate(crp.axis, crp.direction, clockwise, action);
                    break;
                }
            }

        }

        /// <summary>
        /// 魔方是否在转动
        /// </summary>
        /// <returns></returns>
        public bool IsRotating()
        {
            // True as soon as any layer reports rotating; it needs the layer dictionary to exist,
            // unlike UpdateLogic.
            foreach(KeyValuePair<int, Layer> item in _allLayers)
            {
                if (item.Value.IsRotating)
                {
                    return true;
                }
            }
            return false;
        }


        public void ExchangeCube(Cube[] original, Cube[] target, int layer)
        {
            // After a layer swaps its cubes, the other five layers update their own references
            // from the original array to the target array; the rotating layer is skipped because
            // it already changed its own references.
            foreach(var item in _allLayers)
            {
                if (item.Key == layer)
                {
                    continue;
                }

                item.Value.TryUpdateCube(original, target);
            }
        }

        public void InitPlayerPosition(int local, List<Player> allplayer)
        {
            // Each player is placed on the layer keyed by its SquareId, which must be one of the
            // keys 0 to 5 or the indexer throws. The theme material is loaded only after the layer
            // has placed the player.
            for (int i = 0; i < allplayer.Count; i++)
            {
                Player p = allplayer[i];
                int layer = p.SquareId;
                Layer l = _allLayers[layer];
                if(l != null)
                {
                    l.InitPlayer(local, p);
                    p.LoadThemeMaterial();
                }
               
            }
        }
        /// <summary>
        /// 玩家移动
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="index"></param>
        public void SetPlayerPosition(int local, int layer, int index, Player p)
        {
            Layer l = _allLayers[layer];
        }

        /// <summary>
        /// 初始化玩家的位置
        /// </summary>
        /// <param name="local"></param>
        /// <param name="player"></param>
        public void InitOnePlayer(int local, Player player)
        {
            // Single-player form of InitPlayerPosition, with the same SquareId rule and the same
            // order of placement then material.
            int layerId = player.SquareId;
            Layer l = _allLayers[layerId];
            if (l != null)
            {
                l.InitPlayer(local, player);
                player.LoadThemeMaterial();
            }
        }

        public void InitItem()
        {
            // Reads the fight model's cube snapshot: each square id selects a layer and each face
            // gives an index and an item id. The arrows are refreshed once, after every face has
            // been filled.
            FightPresent fp = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel fm = fp.GetModel();
            pbRubikCube rubikcube = fm.RubikCube;
            foreach (pbSquare square in rubikcube.square_list)
            {
                int layerId = square.id.Value;
                Layer layer = _allLayers[layerId];
                
                foreach (pbFace face in square.face_list)
                {
                    layer.CreateFaceItem(face.id.Value, face.prop.Value);
                }
            }

            UpdateTripleEffect();
        }

        public void InitEventItem()
        {
            // Same walk as InitItem, but fills event items from each face's event_prop value.
            FightPresent fp = PresenterMgr.Instance.GetPresenter("fight") as FightPresent;
            FightModel fm = fp.GetModel();
            pbRubikCube rubikcube = fm.RubikCube;
            foreach (pbSquare square in rubikcube.square_list)
            {
                int layerId = square.id.Value;
                Layer layer = _allLayers[layerId];

                foreach (pbFace face in square.face_list)
                {
                    layer.CreateEventItem(face.id.Value, face.event_prop.Value);
                }
            }

            UpdateTripleEffect();
        }

        /// <summary>
        /// 获取层的旋转轴
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public Vector3 GetLayerAxis(int layer)
        {
            Layer l = _allLayers[layer];
            return l.Axis;
        }


        /// <summary>
        /// 获取回字形path
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public Vector3[] GetLayerPath(int layer, CubeMono mono, out int layerindex)
        {
            // The out index is whatever GetCubeIndex returns for the cube in this layer;
            // LayerContainsCube treats a negative value as not contained.
            Layer l = _allLayers[layer];
            layerindex = l.GetCubeIndex(mono);
            return l.DataPath;
        }

        /// <summary>
        /// 获取该cube所在层相对于当前层的关系 与排除层的关系
        /// </summary>
        /// <param name="layer"></param>
        /// <returns></returns>
        public List<Layer> LayerContainsCube(int excluesive, CubeMono mono)
        {
            // Collects every other layer that holds the cube; the excluded layer is skipped and a
            // cube found nowhere else yields an empty list.
            List<Layer> alllayer = new List<Layer>();
            foreach(var item in _allLayers)
            {
                if (item.Key == excluesive) { continue; }
                if (item.Value.GetCubeIndex(mono) >= 0)
                {
                    alllayer.Add(item.Value);
                }
            }
            return alllayer;
        }
        public bool CheckLayerContainsCube(int layer, CubeMono mono)
        {
            // A cube counts as belonging to the layer either by a non-negative index or, failing
            // that, when the layer accepts it as its center cube.
            if (_allLayers[layer].GetCubeIndex(mono) >= 0)
            {
                return true;
            }
            if (_allLayers[layer].CheckCubeIsCenterCube(mono))
            {
                return true;
            }
            return false;
        }

        public Player GetPlayerInLayer(int Layer)
        {
            return _allLayers[Layer].Player;
        }

        public StandDirection GetLayerStandDirection(int layer)
        {
            Layer l = _allLayers[layer];
            return l._StandDirection;
        }

        /// <summary>
        /// 更新层上的mesh
        /// </summary>
        public void UpdateLayerFaceItem(int layer, int index, int itemid, int _createEff=0)
        {
            Layer l = _allLayers[layer];
            l.UpdateItem(index, itemid, _createEff);
            l.ResetCubeShowItem(index);
        }

        public void UpdateLayerFaceEventItem(int layer, int index, int eventitemid)
        {
            Layer l = _allLayers[layer];
            l.UpdateEventItem(index, eventitemid);
        }

        public bool IsLayerLeft(int layer)
        {
            Layer l = _allLayers[layer];
            // Uses Unity's Vector3 equality, which compares with a small tolerance rather than
            // exactly.
            if(l.Axis == Vector3.left)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 获取小方块
        /// </summary>
        /// <param name="id">小方块id</param>
        /// <returns></returns>
        public Cube GetCubeByCubeId(int id)
        {
            // Linear search over the 27 cubes by ID, returning null when none matches.
            for (int i = 0; i < _allCubes.Count; i++ )
            {
                if (_allCubes[i].ID == id)
                {
                    return _allCubes[i];
                }
            }
            return null;
        }

        public Cube GetCubeByFaceIndex(int layer, int index)
        {
            Layer l = _allLayers[layer];
            return l.GetCube(index);
        }

        public Cube GetCubeByCubeObj(GameObject go)
        {
            // Matches by reference to each cube's ShowGO, returning null when none matches.
            for(int i=0; i < _allCubes.Count; i++)
            {
                if (_allCubes[i].ShowGO == go)
                {
                    return _allCubes[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 获取对应魔方层里指定的立方体面的中心坐标
        /// </summary>
        /// <param name="layer">层</param>
        /// <param name="index">立方体位置</param>
        /// <returns>中心坐标</returns>
        public Vector3 GetCenterPos(int layer, int index)
        {
            Layer l = _allLayers[layer];
            return l.GetCubeFaceCenterPos(index);
        }

        /// <summary>
        /// 得到对应下标的魔方层
        /// </summary>
        /// <param name="index">下标</param>
        /// <returns>魔方层</returns>
        public Layer GetLayer(int index)
        {

            return _allLayers[index];
        }

        public Layer GetLayerByAxis(Vector3 axis)
        {
            // Returns the first layer in the dictionary's enumeration order whose axis equals the
            // given one, or null.
            foreach(var item in _allLayers)
            {
                if (item.Value.Axis == axis)
                {
                    return item.Value;
                }
            }
            return null;
        }

        public void ResetPlayerStatus(pbRubikCube pb)
        {
            // For each current player with a matching user_id in the snapshot, the shield bubble
            // and non-UI buff effects are brought in line with the server data. With no current
            // battle, nothing happens.
            BattleBase bb = BattleManager.Instance.CurrentBattle;
            if (bb != null)
            {
                List<Player> allplayers = bb.GetAllPlayers();
                foreach (Player p in allplayers)
                {
                    for (int i = 0; i < pb.role_list.Count; i++)
                    {
                        if (p.RoleData.user_id == pb.role_list[i].user_id)
                        {
                            // A missing shield value counts as 0. A bubble is created only when
                            // the server reports a shield and the player has none, and destroyed
                            // only when the server reports 0 and one exists, so repeated snapshots
                            // do not stack bubbles.
                            if ((pb.role_list[i].shield ?? 0) > 0 && (p.Shield == null))
                            {
                                // The bubble's effect name is the first element of the JSON array
                                // stored in the shield prop's use_effect.
                                List<object> effects = JSON.Parse(Data.Props[(int)PropType.Sheild].use_effect) as List<object>;
                                string effectName = effects[0].ToString();
                                GameObject bubble = ResourceManager.Instance.LoadGameObject("effect/" + effectName, effectName);
                                bubble.transform.rotation = ChangeShield.GetObjectRotation(p);
                                bubble.transform.position = p.Tower.transform.position;
                                p.Shield =bubble ;
                            }
                            else if (p.Shield != null)
                            {
                                if ((pb.role_list[i].shield ?? 0) == 0)
                                {
                                    ResourceManager.Instance.DestroyGameObject(p.Shield);
                                    p.Shield = null;
                                }
                            }
                            List<int> buffIDs = new List<int>();
                            int id = 0;
                            for (int buffIndex = 0; buffIndex < pb.role_list[i].buff_list.Count; buffIndex++)
                            {
                                // A missing buff id becomes 0, and entry 0 is then looked up in
                                // the buff table.
                                id = pb.role_list[i].buff_list[buffIndex].id.GetValueOrDefault();
                                if (Data.Buffs[id].ui_effect != 1)
                                {
                                    buffIDs.Add(id);
                                }
                            }

                            // Every configured buff with ui_effect other than 1 triggers one skill
                            // call for this player: its reset-create effect if the snapshot lists
                            // it, its reset-delete effect otherwise.
                            foreach (KeyValuePair<int, config_buff> item in Data.Buffs)
                            {
                                
                                if (item.Value.ui_effect == 1)
                                {
                                    continue;
                                }
                                if (buffIDs.Contains(item.Value.id))
                                {
                                    SkillManager.Instance.AddSkill(item.Value.reset_create_effect_id, p.Model, null, null, p, p);
                                }
                                else
                                {
                                    SkillManager.Instance.AddSkill(item.Value.reset_delete_effect_id, p.Model, null, null, p, p);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of the buff part of ResetPlayerStatus for buffs with ui_effect equal to 1; the
        /// two methods split the buff table by that flag, and shields are not touched here.
        /// </summary>
        public void ResetPlayerUIStatus(pbRubikCube pb)
        {
            BattleBase bb = BattleManager.Instance.CurrentBattle;
            if (bb != null)
            {
                List<Player> allplayers = bb.GetAllPlayers();
                foreach (Player p in allplayers)
                {
                    for (int i = 0; i < pb.role_list.Count; i++)
                    {
                        if (p.RoleData.user_id == pb.role_list[i].user_id)
                        {
                            List<int> buffIDs = new List<int>();
                            for (int buffIndex = 0; buffIndex < pb.role_list[i].buff_list.Count; buffIndex++)
                            {
                                // Here the buff id is read with Value, so a missing id throws
                                // instead of defaulting to 0.
                                if (Data.Buffs[pb.role_list[i].buff_list[buffIndex].id.Value].ui_effect == 1)
                                {
                                    buffIDs.Add(pb.role_list[i].buff_list[buffIndex].id.Value);
                                }
                            }

                            foreach (KeyValuePair<int, config_buff> item in Data.Buffs)
                            {
                                if (item.Value.ui_effect != 1)
                                {
                                    continue;
                                }
                                if (buffIDs.Contains(item.Value.id))
                                {
                                    SkillManager.Instance.AddSkill(item.Value.reset_create_effect_id, p.Model, null, null, p, p);
                                }
                                else
                                {
                                    SkillManager.Instance.AddSkill(item.Value.reset_delete_effect_id, p.Model, null, null, p, p);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 重置魔方
        /// </summary>
        /// <param name="pb"></param>
        public void ResetRubik(pbRubikCube pb)
        {
            // Every face's item and event item are replaced first, with effect flag 2 for items,
            // the same flag ClearAllItem passes to UpdateFaceItem.
            foreach (pbSquare square in pb.square_list)
            {
                int layerId = square.id.Value;

                foreach (pbFace face in square.face_list)
                {
                    int faceIndex = face.id.Value;
                    int itemId = face.prop.Value;
                    int eventItemId = face.event_prop.Value;
                    UpdateLayerFaceItem(layerId, faceIndex, itemId, 2);
                    UpdateLayerFaceEventItem(layerId, faceIndex, eventItemId);
                }
            }

            // Cube statuses are matched by ID with a linear search, and snapshot cubes with no
            // matching ID are ignored.
            foreach (pbCube item in pb.cube_list)
            {
                int cubeid = item.id.Value;
                for (int i = 0; i < _allCubes.Count; i++)
                {
                    if (_allCubes[i].ID == cubeid)
                    {
                        _allCubes[i].UpdateStatus(item.status.Value);
                        break;
                    }
                }
            }
            // Layers are reset only after all faces and cubes hold the snapshot data, and the
            // arrows are refreshed last.
            foreach (Layer layer in _allLayers.Values)
            {
                layer.ResetLayer();

            }
            UpdateTripleEffect();
        }

        /// <summary>
        /// 隐藏所有面上的箭头
        /// </summary>
        private void HideTripleEffect()
        {
            // Faces listed in BackgroundFace keep their arrows; every other layer hides its
            // arrows.
            foreach (KeyValuePair<int, Layer> item in _allLayers)
            {
                if(RubikDefine.BackgroundFace.Contains(item.Key)){ continue; }
                
                item.Value.HideTripleInfo();
            }
        }

        /// <summary>
        /// 设置面
        /// </summary>
        public void UpdateTripleEffect()
        {
            // Unlike HideTripleEffect, this refreshes every layer, background faces included.
            foreach (KeyValuePair<int, Layer> item in _allLayers)
            {
                item.Value.UpdateTripleInfo();
            }
        }

        /// <summary>
        /// 动态显示一个面上的红色默契度提升箭头
        /// </summary>
        /// <param name="layer">面</param>
        /// <param name="index">索引位置</param>
        public void UpdateEventPropTriple(int layer, int index)
        {
            Layer l = _allLayers[layer];
            l.EventPropTriple(index);
        }

        public GameObject ShowRubikRotateEffect()
        {
            if (rotateRubikEffect == null)
            {
                // The effect name is the rotation prop's select_effect; the object is placed at
                // the origin once, and later calls only switch it back on.
                string allEffectname = Data.Props[(int)PropType.Rotation].select_effect;
                rotateRubikEffect = ResourceManager.Instance.LoadGameObject("effect/" + allEffectname, allEffectname);
                rotateRubikEffect.transform.position = Vector3.zero;
            }
            rotateRubikEffect.SetActive(true);
            return rotateRubikEffect;
        }
        public void HideRubikRotateEffect()
        {
            // Does nothing if the effect has never been shown.
            if(rotateRubikEffect != null)
            {
                rotateRubikEffect.SetActive(false);
            }
        }

        /// <summary>
        /// 获取道具
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="index"></param>
        /// <param name="pid"></param>
        /// <returns></returns>
        public GameObject GetPropGO(int layer, int index, int pid)
        {
            Layer l = _allLayers[layer];
            return l.GetPropItem(index, pid);
        }
        /// <summary>
        /// 获取道具位置
        /// </summary>
        /// <param name="layer"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public Vector3 GetFacePos(int layer, int index)
        {
            Layer l = _allLayers[layer];
            return l.GetFacePos(index);
        }

        /// <summary>
        /// 选择最佳道具集
        /// </summary>
        /// <returns></returns>
        public List<RubikItemInfo> SelectItemInfo()
        {
            // Scans faces 0 to 7 of layers 0, 1 and 2 only, grouping runs of equal non-zero item
            // ids at consecutive indices. Even indices count as corners and odd ones as sides.
            // Example for faces A,A,0,B,B,B,A,A: A(c1,s1), then the empty face breaks the run,
            // B(c1,s2), A(c1,s1); the wrap step then folds the last A into the first, giving
            // A(c2,s2) and B(c1,s2).
            List<RubikItemInfo> result = new List<RubikItemInfo>();
            int firstIndex = 0;
            bool shouldadd = true;
            for (int layer = 0; layer < 3; layer++)
            {
                // Each layer starts a fresh run, so runs never join across layers.
                shouldadd = true;
                for (int index = 0; index < 9; index++)
                {
                    Layer l = null;
                    int itemId = 0;
                    // Index 8 is not read as a face; it is the wrap step that joins a run ending
                    // at face 7 with the run starting at face 0, since those faces are neighbours
                    // around the ring.
                    if (index == 8)
                    {
                        if (result.Count > 0)
                        {
                            l = _allLayers[layer];
                            itemId = l.GetFaceItem(0);
                            RubikItemInfo itemlast = result[result.Count - 1];
                            RubikItemInfo itemfirst = result[firstIndex];
                            // The merge needs the run at face 7 still open and both the first and
                            // last entries to carry face 0's item id; the last entry's counts are
                            // added to the first and the last entry is removed.
                            if(!shouldadd && itemfirst.itemid == itemId && itemlast.itemid == itemId)
                            {
                                itemfirst.corner += itemlast.corner;
                                itemfirst.side += itemlast.side;
                                result[firstIndex] = itemfirst;
                                result.RemoveAt(result.Count - 1);
                            }
                        }
                        //合并
                        break;
                    }
                    l = _allLayers[layer];
                    itemId = l.GetFaceItem(index);
                    if (itemId > 0)
                    {
                        // A new entry is needed after an empty face, at the start of a layer, or
                        // when the list is empty.
                        if (shouldadd || result.Count == 0)
                        {
                            RubikItemInfo item = new RubikItemInfo();
                            item.itemid = itemId;
                            if (index % 2 == 0)
                            {
                                item.corner = 1;
                            }
                            else
                            {
                                item.side = 1;
                            }
                            result.Add(item);
                            shouldadd = false;
                            if(index == 0)
                            {
                                // Remembers which entry began at face 0 so the wrap step can merge
                                // into it.
                                firstIndex = result.Count - 1;
                            }
                        }
                        else
                        {
                            // The run continues: the last entry grows only if it carries the same
                            // item id, and the changed value is written back into the list.
                            RubikItemInfo item = result[result.Count - 1];
                            if (item.itemid == itemId)
                            {
                                if (index % 2 == 0)
                                {
                                    item.corner++;
                                }
                                else
                                {
                                    item.side++;
                                }
                                result[result.Count - 1] = item;
                            }
                            else
                            {
                                if (itemId > 0)
                                {
                                    RubikItemInfo item2 = new RubikItemInfo();
                                    item2.itemid = itemId;
                                    if (index % 2 == 0)
                                    {
                                        item2.corner = 1;
                                    }
                                    else
                                    {
                                        item2.side = 1;
                                    }
                                    result.Add(item2);
                                    if (index == 0)
                                    {
                                        firstIndex = result.Count - 1;
                                    }
                                }
                                else
                                {
                                    shouldadd = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An empty face ends the current run, so the next non-zero face always
                        // starts a new entry.
                        shouldadd = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 清除所有道具
        /// </summary>
        public void ClearAllItem()
        {
            // Sets item 0 on all six faces of every cube with effect flag 2, the same flag
            // ResetRubik uses for its item updates.
            for (int i = 0; i < _allCubes.Count; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    _allCubes[i].UpdateFaceItem(j, 0, Vector3.zero, 2);
                }
            }
        }

        public void ClearAllEventProp()
        {
            // Sets event item 0 on all six faces of every cube, leaving normal items in place.
            for (int i = 0; i < _allCubes.Count; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    _allCubes[i].UpdateFaceEvent(j, 0, Vector3.zero);
                }
            }
        }
    }
}
