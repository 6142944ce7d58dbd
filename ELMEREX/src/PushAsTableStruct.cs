/*
 * A struct of two ints that xLua is flagged to pass to Lua as a table.
 */
using UnityEngine;

[XLua.GCOptimize(XLua.OptimizeFlag.PackAsTable)]
public struct PushAsTableStruct
{
	public int x;
    public int y;
}
