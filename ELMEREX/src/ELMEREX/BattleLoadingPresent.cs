/*
 * A Presenter subclass whose Open override returns true and adds nothing else.
 */
using DG.Tweening;
using protobuf;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace ELMEREX
{
    public class BattleLoadingPresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }
    }
}
