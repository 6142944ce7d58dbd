/*
 * Contract for taking a guide config row and producing a highlighted clone.
 */
using UnityEngine;

public interface IGuideable
{
    void OnInit(config_new_player_guide data);
    GuideBase OnHighlight();
}
