/*
 * Links a slider to the global shadow distance. The slider range 0 to 1 maps to 0 to 200 units,
 * and the value is written back and shown every frame.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ELMEREX
{
    public class QualitySet : MonoBehaviour
    {

        public Slider m_Slider;
        public Text Value;
        private float _distance = 200f;
        void Start()
        {
            // Sets the slider from the current setting, so a distance of 100 opens at 0.5.
            m_Slider.value = QualitySettings.shadowDistance / _distance;
        }
	
        void Update()
        {
            QualitySettings.shadowDistance = _distance * m_Slider.value;
            Value.text = QualitySettings.shadowDistance + string.Empty;
        }
    }
}
