/*
 * Holds the fight effects gathered at one depth. Only the int constructor creates the list, so a
 * default PassiveData has null data, and copies of this struct share a single list.
 */
using System.Collections.Generic;
using protobuf;

public struct PassiveData
{
    public List<pbFightEffect> data;
    public int depth;

    public PassiveData(int d)
    {
        depth = d;
        data = new List<pbFightEffect>();
    }

    public void AddData(pbFightEffect pb)
    {
        data.Add((pb));
    }

    public bool HasData()
    {
        if (data.Count > 0)
        {
            return true;
        }

        return false;
    }
}
