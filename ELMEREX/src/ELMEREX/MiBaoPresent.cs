/*
 * Presenter that opens unconditionally and returns its model as a MiBaoModel.
 */
using UnityEngine;

namespace ELMEREX
{
    public class MiBaoPresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }

        public MiBaoModel GetModel()
        {
            return this.model as MiBaoModel;
        }
    }
}
