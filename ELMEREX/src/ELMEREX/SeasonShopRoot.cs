/*
 * A UIViewRoot that exposes one ScrollRect reference and has no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
	public class SeasonShopRoot:UIViewRoot
	{	
        public ScrollRect ScrollView;
	}
}
