/*
 * A Presenter subclass that only overrides Open so that it returns true.
 */
using UnityEngine;
using protobuf;

namespace ELMEREX
{
	public class DicePresent:Presenter
	{
		public override bool Open()
		{
			return true;
		}
	}
}
