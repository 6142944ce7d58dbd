/*
 * Test bench for tower shot paths. Awake loads the tower table, restores the saved tower index and
 * creates the fire script through SetFireTarget. Each frame, a change of fireType rebuilds the
 * script, a click on a FaceID collider retargets it, and while _update is set the script is
 * advanced and the shell follows it. Shot parameters are read from and written to JSON text files
 * named "<id>_<type>". ReSaveAllFile reloads and rewrites every such file.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using System.Collections;

using ELMEREX;

public class FireType : MonoBehaviour {
    public int targetId = 0;
    /// <summary>
    /// Set only by a click on a face; passed to the script whenever a fire file is loaded.
    /// </summary>
    Vector3 targetPos;
    public int index = -1;

    Camera camera;
    public int id = 0;
    public bool _useTarget;

    public Fire_Param_Type fireType;
    /// <summary>
    /// Compared with fireType to detect a change; NewFireScript updates it.
    /// </summary>
    Fire_Param_Type lastFireType;
    public FireBase fireScrpit;

    public List<config_tower> list_tower;

    //tower
    Transform Tower, TargetTower;
    public GameObject tower, targetTower; //枪塔本身,敌方枪塔

    public Transform shell;//炮弹
    public Transform firePoint;//出口

    FaceID[] allFaceId;

    /// <summary>
    /// Last FireType to wake.
    /// </summary>
    public static FireType _instance;

    public bool _update;

    void Awake() {
        _instance = this;

        list_tower = ConfigTable.ReadJsonTable<config_tower>(System.IO.Path.Combine(ConfigTable.GetTablePath(), "tower.json"));
        index = -1;
                
        targetId = 0;

        GameObject camObj = GameObject.Find("Camera1");
        if (camObj != null) {
            camera = camObj.GetComponent<Camera>();
        }
        
        allFaceId = GameObject.Find("scenes_700001_magiccube").GetComponentsInChildren<FaceID>();

        // On this first call index is -1, so ChangeTower only restores the saved index.
        // SetFireTarget then builds the script.
        ChangeTower(true);

        SetFireTarget();

        Application.targetFrameRate = GameConst.TargetFrameRate;
    }

    void Start() {
    }

    public void ChangeTower(bool _next = true) {
        // The first call restores the saved index or 0. Later calls step it and wrap: with 3
        // towers, next from 2 gives 0, and previous from 0 gives 2.
        if (index == -1) {
            if (PlayerPrefs.HasKey("editor_tower")) {
                index = PlayerPrefs.GetInt("editor_tower");
            }
            else {
                index = 0;
            }
        }
        else {
            index += _next ? 1 : -1;
            index = index >= list_tower.Count ? 0 : index;
            index = index < 0 ? list_tower.Count - 1 : index;

            // TableUpdateToObjData reads fireScrpit, which SetFireTarget in Awake creates.
            TableUpdateData(list_tower[index], true, true);
            TableUpdateToObjData();
        }

        // Saved on every call, including the first.
        PlayerPrefs.SetInt("editor_tower", index);
    }


    void Update() {
        if (CheckNewFireScript()) {
            SetFireTarget();
        }

        ChangeFireTarget();

        if (_update && fireScrpit != null) {
            // When a shot ends it is reset and restarted, so it repeats.
            if (fireScrpit.Firing == false) {
                fireScrpit.ResetParams();
                fireScrpit.StartFire();
            }

            // The script returns this frame's pose, and the shell copies it.
            PosAndRot posAndRot = fireScrpit.Update(Time.deltaTime);
            shell.position = posAndRot.pos;
            shell.rotation = posAndRot.rot;
        }
    }

    bool CheckNewFireScript() {
        if (lastFireType != fireType) {
            return true;
        }
        return false;
    }
    void NewFireScript(bool _editor = true) {
        if (fireScrpit != null) {
            fireScrpit._Editor = false;
            fireScrpit.Dispose(true);
        }

        // GetScript returns null for a type it does not handle.
        fireScrpit = GetScript(fireType, _editor);

        // With _editor true, TableUpdateData takes its empty branch, so the shell is not reloaded
        // here.
        TableUpdateData(list_tower[index], false, true);

        // CheckNewFireScript now stays false until fireType changes again.
        lastFireType = fireType;
    }

    void ChangeFireTarget() {
        if (Input.GetMouseButtonUp(0)) {
            RaycastHit hit;
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit)) {
                if (hit.collider != null) {
                    FaceID faceId = hit.collider.gameObject.GetComponent<FaceID>();
                    if (faceId != null) {
                        // Clicking the current face again does nothing.
                        if (faceId.id != targetId) {
                            targetId = faceId.id;
                            // The target is stored before LoadFireFile so that the file load
                            // receives the new position.
                            fireScrpit.LastPos = hit.collider.transform.position;
                            targetPos = hit.collider.transform.position;
                            LoadFireFile();
                            fireScrpit.ResetParams();
                        }
                    }
                }
            }
        }
    }

    public void ReSaveAllFile() {
        StartCoroutine(ReSaveAllFileCoroutine());
    }

    IEnumerator ReSaveAllFileCoroutine() {
        string[] allFile = System.IO.Directory.GetFiles("Assets/FireTest/File/", "*.txt");

        string fileN = null;
        string[] fileN_split = null;
        for (int cnt = 0; cnt < allFile.Length; cnt++) {
            fileN_split = allFile[cnt].Split('/');
            // For example, "Assets/FireTest/File/3_1.txt" becomes "3_1", giving id 3 and
            // (Fire_Param_Type)1. A name outside this pattern makes int.Parse throw and ends the
            // coroutine.
            fileN = fileN_split[fileN_split.Length - 1].Replace(".txt", string.Empty);
            fileN_split = fileN.Split('_');
            id = int.Parse(fileN_split[0].ToString());
            fireType = (Fire_Param_Type)(int.Parse(fileN_split[1].ToString()));

            // Setting fireType first lets LoadFireFile rebuild the script when the type differs.
            LoadFireFile(fileN);

            fireScrpit.ResetParams();

            // Each file is saved after a frame end, so files are handled one per frame.
            yield return new WaitForEndOfFrame();

            SaveFireFile();
        }
    }

    public void StartFire() {
        fireScrpit.StartFire();
        _update = true;
    }

    public void SetFireTarget() {
        // A negative target is clamped to 0.
        if (targetId < 0) {
            targetId = 0;
        }

        LoadFireFile();

        if (fireScrpit != null) {
            fireScrpit.ResetParams();
        }
    }

    FireBase GetScript(Fire_Param_Type type, bool _editor = true) {
        FireBase ret = null;
        switch (type) {
            case Fire_Param_Type.bzier: ret = new FireBzier(_editor); break;
            case Fire_Param_Type.line: ret = new FireLine(_editor); break;
            case Fire_Param_Type.animation: ret = new FireAnimation(_editor); break;
        }
        return ret;
    }

    /// <summary>
    /// Writes the script's parameters to the fire file of id and fireType, as LoadFireFile reads it.
    /// </summary>
    public void SaveFireFile() {
        fireScrpit.ScpritToParam();
        // The parameter object is picked by the script's concrete type. Any script that is neither
        // FireBzier nor FireLine is cast to FireAnimation.
        object param = fireScrpit is FireBzier ? ((FireBzier)fireScrpit).param
            : fireScrpit is FireLine ? (object)((FireLine)fireScrpit).param : ((FireAnimation)fireScrpit).param;
        System.IO.File.WriteAllText(FireFilePath(id + "_" + (int)fireType), JsonUtility.ToJson(param));
    }

    /// <summary>
    /// Makes the script of fireType when there is none or the type changed, and hands it the fire
    /// file (by default that of id and fireType, "1_0" for id 1 and bzier) with the target. Without
    /// that file the script keeps what it had.
    /// </summary>
    public FireBase LoadFireFile(string name = "", bool _editor = true) {
        if (fireScrpit == null || CheckNewFireScript()) {
            NewFireScript(_editor);
        }
        // A non-empty name replaces the default "<id>_<type>" file name.
        string file = FireFilePath(name == "" ? id + "_" + (int)fireType : name);
        if (System.IO.File.Exists(file)) {
            fireScrpit.LoadFireFile(System.IO.File.ReadAllText(file), targetPos, tower.transform);
        }
        return fireScrpit;
    }

    // The fire files, in the same JSON as the game's own fire parameters (the fire/fire bundle).
    static string FireFilePath(string name) {
        // Under the project's Assets folder, for example ".../Assets/FireTest/File/3_1.txt".
        return Application.dataPath + "/FireTest/File/" + name + ".txt";
    }

    public void TableUpdateData(config_tower ct, bool _newTable, bool _editor = false) {
        // The editor path leaves the shell untouched. Otherwise the shell is replaced by the
        // tower's attack effect, loaded through ResourceManager.
        if (_editor) {
        }
        else {
            shell = ResourceManager.Instance.LoadGameObject("Effect/" + ct.attack_effect, ct.attack_effect).transform;
        }
    }

    void TableUpdateToObjData() {
        firePoint.position = fireScrpit.FirePos;
        firePoint.rotation = Quaternion.Euler(fireScrpit.FireRotation);
        // A world-space fire point is moved to the scene root as the first sibling. Otherwise it
        // is parented to Tower.
        if (fireScrpit.firePointInWorld) {
            firePoint.transform.SetParent(null);
            firePoint.transform.SetAsFirstSibling();
        }
        else {
            firePoint.transform.SetParent(Tower);
        }
    }

    public GameObject CreatePrimtiveCube() {
        return GameObject.CreatePrimitive(PrimitiveType.Cube);
    }
}
