/*
 * Holds the PVE level that LoadPveBattle sets while it loads that level's config through Data, and
 * exposes the model as PveModel.
 */
using System.Collections.Generic;
using protobuf;
namespace ELMEREX
{
    public class PvePresent : Presenter
    {
        public int Level;
        public List<pbRubikCube> _pve_Data = new List<pbRubikCube>();
        
        public override bool Open()
        {
            return true;
        }

        public PveModel GetModel()
        {
            return model as PveModel;
        }

        public void LoadPveBattle(int level)
        {
            Level = level;
            Data.LoadPveConfig(level);
        }
    }
}
