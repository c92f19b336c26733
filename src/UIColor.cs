/*
 * Applies one colour to every listed Image, UIText and TDQuad, skipping null arrays. The
 * serialized color is copied into curColor, the value actually applied, on Awake, on inspector
 * edits and after animation writes the field; OnEnable reapplies it.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class UIColor : MonoBehaviour
{
    public Image[] images;
    public UIText[] texts;

    public TDQuad[] quads;

    [SerializeField]
    private Color color;

    private Color curColor;

    /// <summary>
    /// The getter returns the applied curColor, while the setter only changes and applies curColor,
    /// skipping values already applied.
    /// </summary>
    public Color Color
    {
        get { return curColor; }
        set
        {
            if (curColor != value)
            {
                curColor = value;
                SetColors();
            }
        }
    }

    void Awake()
    {
        curColor = color;
    }

    void OnEnable()
    {
        SetColors();
    }

    void SetColors()
    {
        DoSetColors(curColor);
    }

    void DoSetColors(Color c)
    {
        if (images != null)
        {
            for (int i = 0; i < images.Length; i++)
            {
                images[i].color = c;
            }
        }
        if (texts != null)
        {
            for (int i = 0; i < texts.Length; i++)
            {
                texts[i].Color = c;
            }
        }
        if (quads != null)
        {
            for (int i = 0; i < quads.Length; i++)
            {
                quads[i].Color = c;
            }
        }
    }

    void OnValidate()
    {
        curColor = color;
        SetColors();
    }

    void OnDidApplyAnimationProperties()
    {
        OnValidate();
    }
}
