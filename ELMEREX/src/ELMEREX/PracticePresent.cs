/*
 * Presenter that opens unconditionally and returns its model as a PracticeModel.
 */
using UnityEngine;

namespace ELMEREX
{
    public class PracticePresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }

        public PracticeModel GetModel()
        {
            return model as PracticeModel;
        }
    }
}
