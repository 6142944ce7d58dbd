/*
 * Holds the fixed lookup data for a 3x3x3 cube puzzle, where cubes are numbered 0–26, faces 0–5
 * form the opposite pairs 0/5, 1/3 and 2/4, and each face's outer squares are ring positions 0–7
 * around its centre. Small key structs index static dictionaries that Init fills: RotateParams
 * turns a client turn into a server turn, AllRotateLayerFaceRefresh gives the ring slots tied to a
 * layer turn, and AllFaceParams lists the turns linked to a face square. RotateParams, RotateFace
 * and Fire_StandSquareToLocalFace stay null until Init runs. The two dictionaries declared at the
 * end already exist before Init, but they stay empty until Init fills them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ELMEREX
{
    /// <summary>
    /// Stores the given array by reference, so later writes made through the caller's reference to
    /// that array are seen here as well.
    /// </summary>
    public struct AllFaceLocalIndex
    {
        int[] allIndex;

        public AllFaceLocalIndex(int[] index)
        {
            allIndex = index;
        }
    }

    /// <summary>
    /// Pairs an axis with a direction only; unlike ClientRotateParam it carries no layer and no
    /// stand face.
    /// </summary>
    public struct InteractInfo
    {
        public RotateAxis axis;
        public RotateDirection direction;

        public InteractInfo(RotateAxis _axis, RotateDirection _direction)
        {
            axis = _axis;
            direction = _direction;
        }
    }

    /// <summary>
    /// Key type of RubikDefine.RotateParams. The dictionary matches keys with the default struct
    /// equality, which compares all four fields, so a lookup must repeat exactly the axis,
    /// direction, layer and stand face that Init stored.
    /// </summary>
    public struct ClientRotateParam
    {
        public RotateAxis axis;
        public RotateDirection direction;
        public RotateLayer layer;
        /// <summary>
        /// In the RotateParams data this is 0, 1 or 2, and the mapped ServerRotateParam always
        /// carries the same value back in its own playerstandface.
        /// </summary>
        public int playerstandface;

        public ClientRotateParam (RotateAxis _axis, RotateDirection _d, RotateLayer _layer, int _face)
        {
            axis = _axis;
            direction = _d;
            layer = _layer;
            playerstandface = _face;
        }

        /// <summary>
        /// Compares the same four fields that the default struct equality uses, so it agrees with
        /// how RotateParams matches its keys.
        /// </summary>
        public bool Compare(ClientRotateParam other)
        {
            if (axis == other.axis && direction == other.direction && layer == other.layer && playerstandface == other.playerstandface)
                return true;
            return false;
        }
    }

    public struct ServerRotateParam
    {
        /// <summary>
        /// In RotateParams this is a face number 0–5; for one stand face and axis, Layer0 and
        /// Layer2 map to opposite faces, such as 2 and 4 for axis X on stand face 0.
        /// </summary>
        public int layertype;
        /// <summary>
        /// Equals the client direction for Layer0 and is inverted for Layer2; for example, X
        /// ClockWise Layer2 on stand face 0 maps to clockwise false.
        /// </summary>
        public bool clockwise;
        public int playerstandface;

        public ServerRotateParam (int _type, bool clock, int _face)
        {
            layertype = _type;
            clockwise = clock;
            playerstandface = _face;
        }

        /// <summary>
        /// Same test as the default struct equality over these three fields.
        /// </summary>
        public bool Compare(ServerRotateParam other)
        {
            if (layertype == other.layertype && clockwise == other.clockwise && playerstandface == other.playerstandface)
                return true;
            return false;
        }
    }

    /// <summary>
    /// Key type of AllFaceParams; Init adds exactly the 24 pairs with layertype 0–2 and faceindex
    /// 0–7.
    /// </summary>
    public struct FaceParam
    {
        public int layertype;
        public int faceindex;

        public FaceParam(int layer, int index)
        {
            layertype = layer;
            faceindex = index;
        }
    }

    /// <summary>
    /// One entry of an AllFaceParams list: a square given by layertype and faceindex, a rotatelayer
    /// value and a direction flag.
    /// </summary>
    public struct FaceRotateParam
    {
        public int layertype;
        public int faceindex;
        /// <summary>
        /// Init's values here all lie in 0–5, the same range as the layer keys of
        /// AllRotateLayerFaceRefresh.
        /// </summary>
        public int rotatelayer;
        public bool clockwise;

        public FaceRotateParam(int layer, int index, int rlayer, bool rotate)
        {
            layertype = layer;
            faceindex = index;
            rotatelayer = rlayer;
            clockwise = rotate;
        }
    }

    /// <summary>
    /// Key type of AllRotateLayerFaceRefresh; Init adds layers 0–5, each with both flag values, for
    /// twelve keys in all.
    /// </summary>
    public struct RotateLayerParam
    {
        public int layer;
        public bool clockwise;

        public RotateLayerParam(int lay, bool clock)
        {
            layer = lay;
            clockwise = clock;
        }
    }

    /// <summary>
    /// Pairs an origin layer and three ring slots with a destination layer and three ring slots. In
    /// Init's data both layers are always 0–2, and each slot triple is three consecutive ring
    /// positions that wrap past 7, as in {6, 7, 0}.
    /// </summary>
    public struct RotateLayerRefreshFaceParam
    {
        public int oriLayer;
        /// <summary>
        /// The arrays are kept by reference, not copied, so changing an array after construction
        /// also changes the stored entry.
        /// </summary>
        public int[] oriFaces;

        public int desLayer;
        public int[] desFaces;

        public RotateLayerRefreshFaceParam(int oLay, int[] oFas, int dLay, int[] dFas)
        {
            oriLayer = oLay;
            oriFaces = oFas;
            desLayer = dLay;
            desFaces = dFas;
        }
    }

    /// <summary>
    /// All members are static and are shared through the class itself. Its tables refer to one
    /// another by the common numbering of faces 0–5, ring positions 0–7 and cubes 0–26.
    /// </summary>
    public class RubikDefine
    {
        ///////////六个面在rubik下的索引

        public static int STAND_UP = 0;
        /// <summary>
        /// Together with STAND_UP above, these are writable static fields holding 0–2, the same
        /// values as FACE_UP, FACE_FRONT and FACE_LEFT; the stand-face keys in RotateParams and
        /// Fire_StandSquareToLocalFace use this same range.
        /// </summary>
        public static int STAND_FRONT = 1;
        public static int STAND_LEFT = 2;

        /// <summary>
        /// Opposite faces are 0/5, 1/3 and 2/4: row r of RotateFaceFace leaves out exactly face r
        /// and its opposite, and RotateFace keeps both of them fixed.
        /// </summary>
        public const int FACE_UP = 0;
        public const int FACE_FRONT = 1;
        public const int FACE_LEFT = 2;
        public const int FACE_BACK = 3;
        public const int FACE_RIGHT = 4;
        public const int FACE_DOWN = 5;        

        //////////是否顺时针
        public static bool Clockwise = true;
        public static bool Anticlock = false;

        public static int CornerCube = 1;
        public static int CenterCube = 2;

        public static string CubePrefix = "cube";

        /// <summary>
        /// Nine rows of two points each; only row 6 holds non-zero values, so reading any other row
        /// yields pairs of zero vectors.
        /// </summary>
        public static Vector3[,] FacePoint = new Vector3[,] 
        {
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)},            
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)},
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)},
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)},
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)},                    
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)},
            
            {new Vector3(-0.461f, 3.495f, -0.757f), new Vector3(-0.83f, 1.926f, -2.997f)},
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)},
            {new Vector3(0, 0, 0), new Vector3(0, 0, 0)}
        };

        //////////索引
        public static int[,] InitIndex = new int[,]{
            {18,19,20,23,26,25,24,21},
            {0, 1, 2, 11,20,19,18,9},
            {6, 3, 0, 9, 18,21,24,15},
            {24,25,26,17,8, 7,6, 15},
            {2, 5, 8, 17,26,23,20,11},
            {6, 7, 8, 5, 2, 1, 0, 3}
        };

        /// <summary>
        /// CenterIndex[f] is the middle cube of face f, and InitIndex row f lists the eight cubes
        /// around it in ring order, so neighbouring entries (wrapping from 7 to 0) are adjacent
        /// cubes. Example: face 0 is cube 22 ringed by 18, 19, 20, 23, 26, 25, 24, 21; cubes 18–26
        /// make up face 0 and cubes 0–8 make up face 5.
        /// </summary>
        public static int[] CenterIndex = {22, 10, 12, 16, 14, 4};

        /// <summary>
        /// Holds exactly the cubes found at the even ring positions 0, 2, 4 and 6 of the InitIndex
        /// rows; row 0, for example, gives 18, 20, 26 and 24. Across all six rows these positions
        /// hold only these eight values, and the odd positions hold the remaining ring cubes.
        /// </summary>
        public static int[] CenterCubeIndex = {0, 2, 6, 8, 18, 20, 24, 26};
        ///////////////////////server info
        /////layer
        public static System.Collections.Generic.Dictionary<ClientRotateParam, ServerRotateParam> RotateParams;

        //////////轴
        public static Vector3 VecRotateX = new Vector3(1, 0, 0);
        public static Vector3 VecRotateY = new Vector3(0, 1, 0);
        public static Vector3 VecRotateZ = new Vector3(0, 0, 1);

        //////////交换顺序
        public static int[] ClockWiseIndex = { 6, 7, 0, 1, 2, 3, 4, 5 };
        /// <summary>
        /// ClockWiseIndex[i] is (i + 6) % 8 and AntiClockIndex[i] is (i + 2) % 8. Each one moves a
        /// ring position by two steps, which keeps even positions even and odd positions odd, and
        /// each array undoes the other; for example, AntiClockIndex[0] = 2 and ClockWiseIndex[2] =
        /// 0. AllFaceParams pairs these two shifts with the flags false and true.
        /// </summary>
        public static int[] AntiClockIndex = { 2, 3, 4, 5, 6, 7, 0, 1 };

        //////////绕某轴旋转后发生相对位置变化的面
        public static int[,] RotateFaceFace = new int[,] {
            { 1, 2, 3, 4 },
            { 2, 0, 4, 5 },
            { 0, 1, 5, 3 } };

        /// <summary>
        /// Init fills keys 0–11, each with a permutation of faces 0–5. For k from 0 to 2, entry f
        /// of RotateFace[k] is the face that follows f in row k of RotateFaceFace (wrapping), while
        /// k and its opposite stay fixed; RotateFace[0] sends 1→2, 2→3, 3→4 and 4→1. RotateFace[k +
        /// 6] is the inverse of RotateFace[k] for every k 0–5, and the entry for a face's opposite
        /// equals that face's +6 entry, so RotateFace[5] equals RotateFace[6].
        /// </summary>
        public static Dictionary<int, int[]> RotateFace;

        ///////////用于动画表现
        public static float CubeSize = 1f;
        /// <summary>
        /// Half of CubeSize.
        /// </summary>
        public static float FaceOffset = 0.5f;
        /// <summary>
        /// Has no initializer, so it reads 0 until something assigns it.
        /// </summary>
        public static float deltaOffset;
        
        /// <summary>
        /// These three offsets each have length 1.5, which is three FaceOffset steps, and they
        /// point along +Y, −Z and −X respectively.
        /// </summary>
        public static Vector3 TowerUp = new Vector3(0, 1.5f, 0);
        public static Vector3 TowerFront = new Vector3(0, 0, -1.5f);
        public static Vector3 TowerLeft = new Vector3(-1.5f, 0, 0);

        public static string prefixFaceName = "face_";

        public static float MinRotateAngle = 3;

        ///是否根本面
        public static List<int> BackgroundFace = new List<int>() { 3, 4, 5 };
        /// <summary>
        /// BackgroundFace holds 3, 4, 5 and ForwardFace holds 0, 1, 2, so each list takes exactly
        /// one face from every opposite pair and together they cover all six faces.
        /// </summary>
        public static List<int> ForwardFace = new List<int>() { 0, 1, 2 };

        ///////////用于火箭魔方玩家站在不同方向时换算局部面（或大魔方目前站在的面）的转动
        public static Dictionary<int, Dictionary<int, int[,]>> Fire_StandSquareToLocalFace;

        /////////给定方块索引，获取其所在层
        public static int[] Cube_Layer = 

            new int[]
                    {
                        1, 1, 1,
                        2, 2, 2,
                        2, 2, 2,
                        1, 1, 1,

                        2, 2, 2,
                        2, 2, 2,
                        1, 1, 1,
                        2,
                        0,0,2,
                        0,0
                    };

        //////////////////init
        public static void Init ()
        {
            // Each call builds new RotateParams, RotateFace and Fire_StandSquareToLocalFace
            // objects, but it reuses the two dictionaries created by their field initializers.
            // Those entries are written through the indexer, so a second call replaces them with
            // equal values instead of throwing on duplicate keys. The initializers have already
            // run when this body reads those dictionaries, even though the fields are declared
            // later in the class.
            RotateParams = new System.Collections.Generic.Dictionary<ClientRotateParam, ServerRotateParam>();
            //////////后期策划修改时，修改此处
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.ClockWise, RotateLayer.Layer0, 0)] = new ServerRotateParam(2, true, 0);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.AntiClock, RotateLayer.Layer0, 0)] = new ServerRotateParam(2, false, 0);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.ClockWise, RotateLayer.Layer2, 0)] = new ServerRotateParam(4, false, 0);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.AntiClock, RotateLayer.Layer2, 0)] = new ServerRotateParam(4, true, 0);

            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.ClockWise, RotateLayer.Layer0, 0)] = new ServerRotateParam(5, true, 0);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.AntiClock, RotateLayer.Layer0, 0)] = new ServerRotateParam(5, false, 0);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.ClockWise, RotateLayer.Layer2, 0)] = new ServerRotateParam(0, false, 0);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.AntiClock, RotateLayer.Layer2, 0)] = new ServerRotateParam(0, true, 0);

            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.ClockWise, RotateLayer.Layer0, 0)] = new ServerRotateParam(1, true, 0);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.AntiClock, RotateLayer.Layer0, 0)] = new ServerRotateParam(1, false, 0);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.ClockWise, RotateLayer.Layer2, 0)] = new ServerRotateParam(3, false, 0);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.AntiClock, RotateLayer.Layer2, 0)] = new ServerRotateParam(3, true, 0);

            // Stand face 1 maps Layer0/Layer2 to faces X→0/5, Y→3/1 and Z→2/4, with the same
            // direction rule.
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.ClockWise, RotateLayer.Layer0, 1)] = new ServerRotateParam(0, true, 1);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.AntiClock, RotateLayer.Layer0, 1)] = new ServerRotateParam(0, false, 1);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.ClockWise, RotateLayer.Layer2, 1)] = new ServerRotateParam(5, false, 1);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.AntiClock, RotateLayer.Layer2, 1)] = new ServerRotateParam(5, true, 1);
 
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.ClockWise, RotateLayer.Layer0, 1)] = new ServerRotateParam(3, true, 1);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.AntiClock, RotateLayer.Layer0, 1)] = new ServerRotateParam(3, false, 1);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.ClockWise, RotateLayer.Layer2, 1)] = new ServerRotateParam(1, false, 1);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.AntiClock, RotateLayer.Layer2, 1)] = new ServerRotateParam(1, true, 1);

            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.ClockWise, RotateLayer.Layer0, 1)] = new ServerRotateParam(2, true, 1);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.AntiClock, RotateLayer.Layer0, 1)] = new ServerRotateParam(2, false, 1);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.ClockWise, RotateLayer.Layer2, 1)] = new ServerRotateParam(4, false, 1);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.AntiClock, RotateLayer.Layer2, 1)] = new ServerRotateParam(4, true, 1);

            // Stand face 2 maps Layer0/Layer2 to faces X→1/3, Y→4/2 and Z→0/5.
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.ClockWise, RotateLayer.Layer0, 2)] = new ServerRotateParam(1, true, 2);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.AntiClock, RotateLayer.Layer0, 2)] = new ServerRotateParam(1, false, 2);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.ClockWise, RotateLayer.Layer2, 2)] = new ServerRotateParam(3, false, 2);
            RotateParams[new ClientRotateParam(RotateAxis.X, RotateDirection.AntiClock, RotateLayer.Layer2, 2)] = new ServerRotateParam(3, true, 2);

            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.ClockWise, RotateLayer.Layer0, 2)] = new ServerRotateParam(4, true, 2);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.AntiClock, RotateLayer.Layer0, 2)] = new ServerRotateParam(4, false, 2);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.ClockWise, RotateLayer.Layer2, 2)] = new ServerRotateParam(2, false, 2);
            RotateParams[new ClientRotateParam(RotateAxis.Y, RotateDirection.AntiClock, RotateLayer.Layer2, 2)] = new ServerRotateParam(2, true, 2);

            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.ClockWise, RotateLayer.Layer0, 2)] = new ServerRotateParam(0, true, 2);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.AntiClock, RotateLayer.Layer0, 2)] = new ServerRotateParam(0, false, 2);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.ClockWise, RotateLayer.Layer2, 2)] = new ServerRotateParam(5, false, 2);
            RotateParams[new ClientRotateParam(RotateAxis.Z, RotateDirection.AntiClock, RotateLayer.Layer2, 2)] = new ServerRotateParam(5, true, 2);

            //////////根据表格生成：Coordinator.RotateLayerFaceRefresh[layer, dic[layer]],Coordinator.RotateLayerFaceRefresh[layer, layer - 1],Coordinator.RotateLayerFaceRefresh[layer, layer + 1]
            ///body在层的位置(layer,clockwise)-body在层的位置(目标层layer)-目标层三面(layer,dic[layer]),目标层一面(layer,layer - 1),目标层一面(layer,layer + 1)
            AllRotateLayerFaceRefresh[new RotateLayerParam(0, true)] = new RotateLayerRefreshFaceParam(1, new int[] { 4, 5, 6 }, 2, new int[] { 4, 5, 6 });
            // Each (layer, false) entry is its (layer, true) entry with origin and destination
            // swapped. For layer 0, true names layer 1 slots {4,5,6} as origin and layer 2 slots
            // {4,5,6} as destination, and false names the same slots the other way round.
            AllRotateLayerFaceRefresh[new RotateLayerParam(0, false)] = new RotateLayerRefreshFaceParam(2, new int[] { 4, 5, 6 }, 1, new int[] { 4, 5, 6 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(1, true)] = new RotateLayerRefreshFaceParam(2, new int[] { 2, 3, 4 }, 0, new int[] { 0, 1, 2 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(1, false)] = new RotateLayerRefreshFaceParam(0, new int[] { 0, 1, 2 }, 2, new int[] { 2, 3, 4 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(2, true)] = new RotateLayerRefreshFaceParam(0, new int[] { 6, 7, 0 }, 1, new int[] { 6, 7, 0 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(2, false)] = new RotateLayerRefreshFaceParam(1, new int[] { 6, 7, 0 }, 0, new int[] { 6, 7, 0 });
            // Only layers 1 and 3 have origin and destination slot triples that differ; layer 3
            // true, for example, pairs layer 0 slots {4,5,6} with layer 2 slots {6,7,0}.
            AllRotateLayerFaceRefresh[new RotateLayerParam(3, true)] = new RotateLayerRefreshFaceParam(0, new int[] { 4, 5, 6 }, 2, new int[] { 6, 7, 0 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(3, false)] = new RotateLayerRefreshFaceParam(2, new int[] { 6, 7, 0 }, 0, new int[] { 4, 5, 6 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(4, true)] = new RotateLayerRefreshFaceParam(1, new int[] { 2, 3, 4 }, 0, new int[] { 2, 3, 4 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(4, false)] = new RotateLayerRefreshFaceParam(0, new int[] { 2, 3, 4 }, 1, new int[] { 2, 3, 4 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(5, true)] = new RotateLayerRefreshFaceParam(2, new int[] { 0, 1, 2 }, 1, new int[] { 0, 1, 2 });
            AllRotateLayerFaceRefresh[new RotateLayerParam(5, false)] = new RotateLayerRefreshFaceParam(1, new int[] { 0, 1, 2 }, 2, new int[] { 0, 1, 2 });

            RotateFace = new Dictionary<int, int[]>();
            RotateFace[0] = new int[] { 0, 2, 3, 4, 1, 5 };
            RotateFace[6] = new int[] { 0, 4, 1, 2, 3, 5 };
            RotateFace[1] = new int[] { 4, 1, 0, 3, 5, 2 };
            RotateFace[7] = new int[] { 2, 1, 5, 3, 0, 4 };
            RotateFace[2] = new int[] { 1, 5, 2, 0, 4, 3 };
            RotateFace[8] = new int[] { 3, 0, 2, 5, 4, 1 };
            // RotateFace[3], [4] and [5] repeat RotateFace[7], [8] and [6], and [9], [10] and [11]
            // repeat [1], [2] and [0].
            RotateFace[3] = new int[] { 2, 1, 5, 3, 0, 4 };
            RotateFace[9] = new int[] { 4, 1, 0, 3, 5, 2 };
            RotateFace[4] = new int[] { 3, 0, 2, 5, 4, 1 };
            RotateFace[10] = new int[] { 1, 5, 2, 0, 4, 3 };
            RotateFace[5] = new int[] { 0, 4, 1, 2, 3, 5 };
            RotateFace[11] = new int[] { 0, 2, 3, 4, 1, 5 };

            // The outer and inner keys both run 0–2, and each value has six rows, one per face, of
            // nine entries. Entries 0–7 of a row are the ring positions shifted by 0, 2, 4 or 6,
            // and entry 8 stays 8 in every row. Example: in [0][1], row 0 maps position 0 to 4 and
            // row 2 maps position 0 to 2.
            Fire_StandSquareToLocalFace = new Dictionary<int, Dictionary<int, int[,]>>();
            Fire_StandSquareToLocalFace[0] = new Dictionary<int, int[,]>();
            // Every row of [0][0] maps each position to itself.
            Fire_StandSquareToLocalFace[0][0] = new int[,]{ {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8} };

            Fire_StandSquareToLocalFace[0][1] = new int[,]{ {4, 5, 6, 7, 0, 1, 2, 3, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {2, 3, 4, 5, 6, 7, 0, 1, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8} };

            Fire_StandSquareToLocalFace[0][2] = new int[,]{ {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8} };

            Fire_StandSquareToLocalFace[1] = new Dictionary<int, int[,]>();
            Fire_StandSquareToLocalFace[1][0] = new int[,]{ {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {4, 5, 6, 7, 0, 1, 2, 3, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8} };

            // [1][1] and [2][1] repeat [0][1] exactly, just as [2][0] repeats [1][0].
            Fire_StandSquareToLocalFace[1][1] = new int[,]{ {4, 5, 6, 7, 0, 1, 2, 3, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {2, 3, 4, 5, 6, 7, 0, 1, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8} };

            Fire_StandSquareToLocalFace[1][2] = new int[,]{ {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8} };

            Fire_StandSquareToLocalFace[2] = new Dictionary<int, int[,]>();
            Fire_StandSquareToLocalFace[2][0] = new int[,]{ {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {4, 5, 6, 7, 0, 1, 2, 3, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8} };

            Fire_StandSquareToLocalFace[2][1] = new int[,]{ {4, 5, 6, 7, 0, 1, 2, 3, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {2, 3, 4, 5, 6, 7, 0, 1, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8} };

            Fire_StandSquareToLocalFace[2][2] = new int[,]{ {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {4, 5, 6, 7, 0, 1, 2, 3, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8},
                                                           {0, 1, 2, 3, 4, 5, 6, 7, 8},
                                                           {6, 7, 0, 1, 2, 3, 4, 5, 8} };

            // For every key (layer, index), the first two entries keep the key's layer as both
            // layertype and rotatelayer. Their faceindex values are AntiClockIndex[index] with
            // false and ClockWiseIndex[index] with true; key (0, 0), for example, begins with
            // square 2 flagged false and square 6 flagged true. After these come entries on the
            // other two layers: two for even indices and one for odd indices, so each list holds
            // four or three items.
            AllFaceParams[new FaceParam(0,0)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 2, 0, false),
                                            new FaceRotateParam(0, 6, 0, true),
                                            new FaceRotateParam(1, 0, 2, true),
                                            new FaceRotateParam(2, 2, 1, false)
                                        };
            // Odd index, so only one entry follows the two same-layer entries.
            AllFaceParams[new FaceParam(0, 1)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 3, 0, false),
                                            new FaceRotateParam(0, 7, 0, true),
                                            new FaceRotateParam(2, 3, 1, false)
                                        };
            AllFaceParams[new FaceParam(0, 2)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 0, 0, true),
                                            new FaceRotateParam(0, 4, 0, false),
                                            new FaceRotateParam(1, 2, 4, false),
                                            new FaceRotateParam(2, 4, 1, false)
                                        };
            AllFaceParams[new FaceParam(0, 3)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 1, 0, true),
                                            new FaceRotateParam(0, 5, 0, false),
                                            new FaceRotateParam(1, 3, 4, false)
                                        };
            AllFaceParams[new FaceParam(0, 4)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 2, 0, true),
                                            new FaceRotateParam(0, 6, 0, false),
                                            new FaceRotateParam(1, 4, 4, false),
                                            new FaceRotateParam(2, 6, 3, true)
                                        };
            AllFaceParams[new FaceParam(0, 5)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 3, 0, true),
                                            new FaceRotateParam(0, 7, 0, false),
                                            new FaceRotateParam(2, 7, 3, true)
                                        };
            AllFaceParams[new FaceParam(0, 6)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 4, 0, true),
                                            new FaceRotateParam(0, 0, 0, false),
                                            new FaceRotateParam(1, 6, 2, true),
                                            new FaceRotateParam(2, 0, 3, true)
                                        };
            AllFaceParams[new FaceParam(0, 7)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(0, 1, 0, false),
                                            new FaceRotateParam(0, 5, 0, true),
                                            new FaceRotateParam(1, 7, 2, true)
                                        };

            // Layer 1 keys follow the same rule, with rotatelayer 1 in their first two entries and
            // their extra entries on layers 0 and 2.
            AllFaceParams[new FaceParam(1,0)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 2, 1, false),
                                            new FaceRotateParam(1, 6, 1, true),
                                            new FaceRotateParam(0, 0, 2, false),
                                            new FaceRotateParam(2, 0, 5, false)
                                        };
            AllFaceParams[new FaceParam(1, 1)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 3, 1, false),
                                            new FaceRotateParam(1, 7, 1, true),
                                            new FaceRotateParam(2, 1, 5, false)
                                        };
            AllFaceParams[new FaceParam(1, 2)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 0, 1, true),
                                            new FaceRotateParam(1, 4, 1, false),
                                            new FaceRotateParam(0, 2, 4, true),
                                            new FaceRotateParam(2, 2, 5, false)
                                        };
            AllFaceParams[new FaceParam(1, 3)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 1, 1, true),
                                            new FaceRotateParam(1, 5, 1, false),
                                            new FaceRotateParam(0, 3, 4, true)
                                        };
            AllFaceParams[new FaceParam(1, 4)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 2, 1, true),
                                            new FaceRotateParam(1, 6, 1, false),
                                            new FaceRotateParam(0, 4, 4, true),
                                            new FaceRotateParam(2, 4, 0, true)
                                        };
            AllFaceParams[new FaceParam(1, 5)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 3, 1, true),
                                            new FaceRotateParam(1, 7, 1, false),
                                            new FaceRotateParam(2, 5, 0, true)
                                        };
            AllFaceParams[new FaceParam(1, 6)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 4, 1, true),
                                            new FaceRotateParam(1, 0, 1, false),
                                            new FaceRotateParam(0, 6, 2, false),
                                            new FaceRotateParam(2, 6, 0, true)
                                        };
            AllFaceParams[new FaceParam(1, 7)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(1, 1, 1, false),
                                            new FaceRotateParam(1, 5, 1, true),
                                            new FaceRotateParam(0, 7, 2, false)
                                        };

            // Layer 2 keys follow the same rule, with rotatelayer 2 first and extra entries on
            // layers 1 and 0. Keys outside these 24 are absent, so the indexer throws
            // KeyNotFoundException for them while TryGetValue returns false.
            AllFaceParams[new FaceParam(2,0)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 2, 2, false),
                                            new FaceRotateParam(2, 6, 2, true),
                                            new FaceRotateParam(1, 0, 5, true),
                                            new FaceRotateParam(0, 6, 3, false)
                                        };
            AllFaceParams[new FaceParam(2, 1)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 3, 2, false),
                                            new FaceRotateParam(2, 7, 2, true),
                                            new FaceRotateParam(1, 1, 5, true)
                                        };
            AllFaceParams[new FaceParam(2, 2)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 0, 2, true),
                                            new FaceRotateParam(2, 4, 2, false),
                                            new FaceRotateParam(0, 0, 1, true),
                                            new FaceRotateParam(1, 2, 5, true)
                                        };
            AllFaceParams[new FaceParam(2, 3)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 1, 2, true),
                                            new FaceRotateParam(2, 5, 2, false),
                                            new FaceRotateParam(0, 1, 1, true)
                                        };
            AllFaceParams[new FaceParam(2, 4)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 2, 2, true),
                                            new FaceRotateParam(2, 6, 2, false),
                                            new FaceRotateParam(1, 4, 0, false),
                                            new FaceRotateParam(0, 2, 1, true)
                                        };
            AllFaceParams[new FaceParam(2, 5)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 3, 2, true),
                                            new FaceRotateParam(2, 7, 2, false),
                                            new FaceRotateParam(1, 5, 0, false)
                                        };
            AllFaceParams[new FaceParam(2, 6)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 4, 2, true),
                                            new FaceRotateParam(2, 0, 2, false),
                                            new FaceRotateParam(1, 6, 0, false),
                                            new FaceRotateParam(0, 4, 3, false)
                                        };
            AllFaceParams[new FaceParam(2, 7)] = new List<FaceRotateParam>()
                                        {
                                            new FaceRotateParam(2, 1, 2, false),
                                            new FaceRotateParam(2, 5, 2, true),
                                            new FaceRotateParam(0, 5, 3, false)
                                        };
        }

        /// <summary>
        /// Linear scan of the six CenterIndex values, true only for 4, 10, 12, 14, 16 or 22. Any
        /// other value, including negative or out-of-range ones, returns false rather than
        /// throwing.
        /// </summary>
        public static bool CheckCubeIsCenterCube(int cubeId)
        {
            for (int i = 0; i < CenterIndex.Length; i++)
            {
                if (cubeId == CenterIndex[i])
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Created by its initializer, so it exists before Init but has no keys until Init fills
        /// it.
        /// </summary>
        public static Dictionary<FaceParam, List<FaceRotateParam>> AllFaceParams = new System.Collections.Generic.Dictionary<FaceParam, List<FaceRotateParam>>();

        /// <summary>
        /// Like AllFaceParams, it exists from the start but stays empty until Init adds its twelve
        /// entries.
        /// </summary>
        public static Dictionary<RotateLayerParam, RotateLayerRefreshFaceParam> AllRotateLayerFaceRefresh = new System.Collections.Generic.Dictionary<RotateLayerParam, RotateLayerRefreshFaceParam>();
    }
}
