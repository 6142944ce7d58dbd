/*
 * OnInit takes a guide's config row, OnHighlight returns a GuideBase, and OnDisHighlight removes
 * the highlight.
 */
using UnityEngine;

//引导类型: Normal类型是玩家按顺序点击的引导;Recovery是玩家本该点击但却没点击,回收检测引导.
public enum GuideType
{
    Normal,
    Recovery,
}

public interface IGuide
{
    void OnInit(config_new_player_guide data);
    GuideBase OnHighlight();
    void OnDisHighlight();
}
