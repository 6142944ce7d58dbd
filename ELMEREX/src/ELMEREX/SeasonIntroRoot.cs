/*
 * Declares a UIViewRoot subclass that adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class SeasonIntroRoot : UIViewRoot
    {		
    }
}
