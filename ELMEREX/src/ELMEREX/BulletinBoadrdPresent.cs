/*
 * A Presenter subclass that only overrides Open so that it returns true.
 */
using protobuf;
using UnityEngine;

namespace ELMEREX
{
    public class BulletinBoadrdPresent : Presenter
    {
        public override bool Open()
        {
            return true;
        }
    }
}
