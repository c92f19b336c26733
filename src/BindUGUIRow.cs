/*
 * Shows one BindItem as a label and a value text, plus a slider ranged to min and max for
 * BindFloat items only. Slider changes write straight to the bound value. OnEdit opens a
 * number-pad touch keyboard, Update reads its text each frame, and when the keyboard closes
 * FinishEditing writes the text back and refreshes the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class BindUGUIRow : MonoBehaviour {

    public Text guiLabel;
    public Text guiValue;
    public Slider guiSlider;
    public LayoutElement guiIndent;

    private BindItem bind;

    private TouchScreenKeyboard keyboard;
    private string currentText = string.Empty;

    /// <summary>
    /// Assigning Bind refreshes every visual at once.
    /// </summary>
    public BindItem Bind {
        get {
            return bind;
        }
        set {
            bind = value;
            UpdateVisuals();
        }
    }

    void UpdateVisuals() {
        if ( bind != null ) {
            guiLabel.text = bind.label;
            if ( guiSlider != null ) {
                var f = bind as BindFloat;
                if ( f != null ) {
                    // Without a bound target the slider shows 0 but still takes the item's range.
                    float val = 0;
                    if ( f.bind != null ) {
                        val = f.bind.GetValueAsFloat();
                    }
                    guiSlider.minValue = f.min;
                    guiSlider.maxValue = f.max;
                    guiSlider.value = val;
                } 
                // Items that are not BindFloat hide the slider.
                guiSlider.gameObject.SetActive( f != null );
            }
            guiValue.text = bind.GetValueText();
        }
    }

    public void OnValueChange( float newValue ) {
        if ( bind != null && bind.bind != null ) {
            bind.bind.SetValue( newValue );
            guiValue.text = bind.GetValueText();
        }
    }
    
    public void OnEdit() {
        if ( bind != null ) {
            guiLabel.text = bind.label;
            var f = bind as BindFloat;
            if ( f != null && f.bind != null ) {
                currentText = bind.GetValueText();

                keyboard = TouchScreenKeyboard.Open( currentText, TouchScreenKeyboardType.NumberPad );
            }
        }
    }

    public void Update() {
        if ( keyboard != null ) {
            // The text is copied every frame so the last typed value is still there after the
            // keyboard closes, and any closing commits it.
            currentText = keyboard.text;
            if ( !keyboard.active ) {
                FinishEditing();
            }
        }
    }
    
    public void FinishEditing() {
        keyboard = null;
        if ( bind != null && bind.bind != null ) {
            bind.bind.SetValue( currentText );
            UpdateVisuals();
        }
    }
}
