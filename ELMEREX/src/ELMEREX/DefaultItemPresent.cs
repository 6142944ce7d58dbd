/*
 * A Presenter whose Open returns true and which exposes its model cast to DefaultItemModel.
 */
using UnityEngine;
using DG.Tweening;
using protobuf;

namespace ELMEREX
{
    public class DefaultItemPresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }

        public DefaultItemModel GetModel()
        {
            return model as DefaultItemModel;
        }
    }
}
