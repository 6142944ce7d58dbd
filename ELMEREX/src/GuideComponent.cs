/*
 * Concrete guide marker added from the UI menu, with all behaviour inherited from GuideBase.
 */
using UnityEngine;

[AddComponentMenu("UI/新手引导组件", 30)]
public class GuideComponent : GuideBase
{
    
}
