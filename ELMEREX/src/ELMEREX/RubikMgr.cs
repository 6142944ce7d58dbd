/*
 * Keeps one Rubik at a time behind a lazily created singleton. Reading Instance for the first time
 * also runs RubikDefine.Init. CreateRubik destroys any existing Rubik before it builds and creates
 * the new one, and UpdateLogic passes the frame delta on only while a Rubik exists.
 */
using UnityEngine;

namespace ELMEREX
{
    public class RubikMgr
    {
        static RubikMgr _instance = null;
        public static RubikMgr Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RubikMgr();
                    RubikDefine.Init();
                }

                return _instance;
            }
        }

        Rubik _rubik;
        public Rubik RubikInstance
        {
            get
            {
                return _rubik;
            }
        }

        public void CreateRubik(int standface, string rubikname)
        {
            if(_rubik!=null)
            {
                _rubik.Destroy();
                _rubik = null;
            }
            _rubik = new Rubik(rubikname);
            _rubik.Create(standface);
        }

        public void DestroyRubik()
        {
            if (_rubik != null)
            {
                _rubik.Destroy();
            }
            // Cleared even when it was already null, so RubikInstance returns null afterwards.
            _rubik = null;
        }

        public void UpdateLogic(float delta)
        {
            if (_rubik != null)
            {
                _rubik.UpdateLogic(delta);
            }
        }
    }
}
