/*
 * Groups guide config rows by group_id and picks which group runs next. Init must run before
 * SelectGroup or GetGroup, since both read only the cached groups.
 */
using System.Collections.Generic;
using UnityEngine;

public class GuideGroupSelector
{
    public bool IsDirt;
    private readonly int _lastResult;
    private readonly Dictionary<int, List<config_new_player_guide>> _allGroups = new Dictionary<int, List<config_new_player_guide>>();

    public void Init()
    {
        _allGroups.Clear();
        // Within each group, rows keep the enumeration order of Data.NewPlayerGuides, so the first
        // row added decides that group's guide_type.
        foreach (var i in Data.NewPlayerGuides)
        {
            if (_allGroups.ContainsKey(i.Value.group_id))
            {
                var groupList = _allGroups[i.Value.group_id];
                groupList.Add(i.Value);
            }
            else
            {
                var newList = new List<config_new_player_guide> { i.Value };
                _allGroups.Add(i.Value.group_id, newList);
            }
        }
    }

    public int SelectGroup()
    {
        int resultGroup = 0;
        // Returns the first group, in dictionary order, that is unfinished, non-empty, has
        // guide_type 0 on its first row and passes its condition. Example: group 1 is finished,
        // group 2 has type 1 and group 3 passes, so the result is 3. A result of 0 means no group
        // qualified.
        foreach (var i in _allGroups)
        {
            if (GuideManager.Instance.IsGroupFinished(i.Key) == 1)
            {
                continue;
            }
            if (i.Value.Count == 0 )
            {
                continue;
            }
            if (i.Value[0].guide_type != 0)
            {
                continue;
            }
            if (GuideManager.Instance.CheckCondition(i.Key))
            {
                resultGroup = i.Key;
                return resultGroup;
            }
        }
        return resultGroup;
    }

    public List<config_new_player_guide> GetGroup(int gid)
    {
        var result = new List<config_new_player_guide>();
        // When gid is unknown, TryGetValue overwrites the new list with null, so callers get null
        // rather than an empty list.
        _allGroups.TryGetValue(gid, out result);
        return result;
    }


}
