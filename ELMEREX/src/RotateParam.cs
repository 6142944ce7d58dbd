/*
 * Debug panel for tuning rotation parameters at runtime; it keeps them in static fields, so other
 * code can read them without a reference to this component. Start seeds the values from
 * Data.Constant, shows them on five sliders and five input fields, and hides the panel. Moving a
 * slider writes its value and rewrites all five input texts. Finishing an edit parses the text and
 * writes the value only on success, leaving the slider where it was.
 */
using UnityEngine;
using UnityEngine.UI;

public class RotateParam : MonoBehaviour
{

    bool _open = false;
    GameObject _panel;
    Slider _slider;
    Slider _slider1;
    Slider _slider2;
    Slider _slider3;
    Slider _slider4;

    InputField _input;
    InputField _input1;
    InputField _input2;
    InputField _input3;
    InputField _input4;

    public static float RotateSpeed;
    public static float RotateThreshold;
    public static float StartThreshold;
    public static float ConfirmSpeed;

    public static int ErrorFactor;



     // Use this for initialization
    void Start()
    {
        _panel = GoUtils.FindChild(transform, "ParamPanel").gameObject;
        _slider = GoUtils.FindChild(transform, "Slider").gameObject.GetComponent<Slider>();
         _slider1 = GoUtils.FindChild(transform, "Slider1").gameObject.GetComponent<Slider>();
        _slider2 = GoUtils.FindChild(transform, "Slider2").gameObject.GetComponent<Slider>();
        _slider3 = GoUtils.FindChild(transform, "Slider3").gameObject.GetComponent<Slider>();
        _slider4 = GoUtils.FindChild(transform, "Slider4").gameObject.GetComponent<Slider>();
       _input = GoUtils.FindChild(transform, "InputField").gameObject.GetComponent<InputField>();
       _input1 = GoUtils.FindChild(transform, "InputField1").gameObject.GetComponent<InputField>();
       _input2 = GoUtils.FindChild(transform, "InputField2").gameObject.GetComponent<InputField>();
       _input3 = GoUtils.FindChild(transform, "InputField3").gameObject.GetComponent<InputField>();
       _input4 = GoUtils.FindChild(transform, "InputField4").gameObject.GetComponent<InputField>();
       // Values come from Data.Constant each time Start runs, overwriting any earlier tuning held
       // in the statics.
       RotateSpeed=Data.Constant.rot_speed;
       RotateThreshold=Data.Constant.rot_threshold;
       StartThreshold=Data.Constant.rot_start_threshold;
       ConfirmSpeed=Data.Constant.confirm_speed;
       ErrorFactor=Data.Constant.rot_error_factor;
       _slider.value= RotateSpeed;
       _slider1.value = RotateThreshold;
       _slider2.value = StartThreshold;
       _slider3.value = ConfirmSpeed;
       _slider4.value = ErrorFactor;
       _input.text = RotateSpeed.ToString();
       _input1.text = RotateThreshold.ToString();
       _input2.text = StartThreshold.ToString();
       _input3.text = ConfirmSpeed.ToString();
       _input4.text = ErrorFactor.ToString();
        _panel.SetActive(false);
	}


    /// <summary>
    /// Moves this object to the end of its parent's children every frame, so Unity UI draws it
    /// above its siblings.
    /// </summary>
    void Update()
    {
        transform.SetAsLastSibling();
    }


    public void ParamButton()
    {
        // Toggles the panel; the flag starts false to match the panel that Start hides.
        _open = !_open;
        _panel.SetActive(_open);
    }


    /// <summary>
    /// Text that does not parse as a float, such as an empty field, leaves RotateSpeed as it was
    /// while the field keeps the typed text.
    /// </summary>
    public void InputEnd()
    {
        string _str = _input.text;
        float num;
        if(float.TryParse(_str,out num))
        {
            RotateSpeed = num;

        }
    }
    public void Input1End()
    {
        string _str = _input1.text;
        float num;
        if (float.TryParse(_str, out num))
        {
            RotateThreshold = num;

        }
    }

    public void Input2End()
    {
        string _str = _input2.text;
        float num;
        if (float.TryParse(_str, out num))
        {
            StartThreshold = num;

        }
    }
    public void Input3End()
    {
        string _str = _input3.text;
        float num;
        if (float.TryParse(_str, out num))
        {
            ConfirmSpeed = num;

        }
    }
    /// <summary>
    /// Parses as an integer, so a decimal such as 2.5 is rejected and ErrorFactor keeps its value.
    /// </summary>
    public void Input4End()
    {
        string _str = _input4.text;
        int num;
        if (int.TryParse(_str, out num))
        {
            ErrorFactor = num;

        }
    }


    public void SliderChange()
    {
        RotateSpeed = _slider.value;
        UpdateInputShow();
    }
    public void Slider1Change()
    {
        RotateThreshold = _slider1.value;
        UpdateInputShow();
    }


    public void Slider2Change()
    {
        StartThreshold = _slider2.value;
        UpdateInputShow();
    }

    public void Slider3Change()
    {
        ConfirmSpeed = _slider3.value;
        UpdateInputShow();
    }
    public void Slider4Change()
    {
        // The cast truncates the slider's float toward zero, so 3.8 becomes 3.
        ErrorFactor = (int)_slider4.value;
        UpdateInputShow();
    }

    /// <summary>
    /// Refreshes all five fields rather than one, so every field shows the current static values
    /// after any slider move.
    /// </summary>
    void UpdateInputShow()
    {
        _input.text = RotateSpeed.ToString();
        _input1.text = RotateThreshold.ToString();
        _input2.text = StartThreshold.ToString();
        _input3.text = ConfirmSpeed.ToString();
        _input4.text = ErrorFactor.ToString();
    }



    
}
