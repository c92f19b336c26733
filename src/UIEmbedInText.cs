/*
 * Keeps embedThis on the first glyph of the sibling TextMeshPro or TextMeshProUGUI text that
 * matches the first character of replaceChar, and hides it when nothing matches. While enabled it
 * listens to UIText.onTextChanged; each change forces a mesh rebuild so auto-sizing and glyph
 * positions are current, then moves the object to that glyph's bottom-left corner and scales it by
 * the auto-size ratio.
 */
using TMPro;
using UnityEngine;

[RequireComponent(typeof(UIText))]
[ExecuteInEditMode]
public class UIEmbedInText : MonoBehaviour
{
    private UIText uiText;
    public string replaceChar;
    public GameObject embedThis;
    /// <summary>
    /// The UIText actually subscribed, so OnDisable removes exactly that handler and OnEnable never
    /// subscribes twice.
    /// </summary>
    private UIText registeredUIText;
    private TextMeshProUGUI textMeshgui;
    private TextMeshPro textMesh;

    public Vector3 scaleAtMaxFontSize = Vector3.one;

    private void Awake()
    {
        uiText = GetComponent<UIText>();
        textMeshgui = uiText.GetComponent<TextMeshProUGUI>();
        textMesh = uiText.GetComponent<TextMeshPro>();
    }

    void OnDisable()
    {
        if (registeredUIText)
        {
            registeredUIText.onTextChanged -= StringChanged;
            registeredUIText = null;
        }
    }

    void OnEnable()
    {
        if (!registeredUIText && uiText != null)
        {
            registeredUIText = uiText;
            registeredUIText.onTextChanged += StringChanged;
        }
        // Called at once so placement is right on enable without waiting for a text change.
        StringChanged(uiText != null ? uiText.Text : string.Empty);
    }

    public void StringChanged(string newText)
    {
        if (textMesh != null)
        {
            textMesh.ForceMeshUpdate(); // Recalculate autoSizing.
        }
        if (textMeshgui != null)
        {
            textMeshgui.ForceMeshUpdate(); // Recalculate autoSizing.
        }
        UpdateMesh();
    }

    public void UpdateMesh()
    {
        if (embedThis != null
            && registeredUIText != null 
            && registeredUIText.Text.Length > 0
            && replaceChar.Length > 0)
        {
            TMP_TextInfo textInfo = null;
            float fontSizeMul = 1f;
            // TextMeshPro wins when both components exist.
            if (textMesh != null)
            {
                textInfo = textMesh.textInfo;
                if (textMesh.enableAutoSizing)
                {
                    // Example: fontSize 36 with fontSizeMax 72 gives 0.5, so scaleAtMaxFontSize
                    // (2,2,2) becomes (1,1,1); without auto-sizing the scale is used as is.
                    fontSizeMul = textMesh.fontSize / textMesh.fontSizeMax;
                }
            }
            else if (textMeshgui != null)
            {
                textInfo = textMeshgui.textInfo;
                if (textMeshgui.enableAutoSizing)
                {
                    fontSizeMul = textMeshgui.fontSize / textMeshgui.fontSizeMax;
                }
            }
            if ((textInfo != null) && (textInfo.characterInfo != null) && (textInfo.characterCount > 0))
            {
                int toFind = replaceChar[0];
                // Search for character to replace with embed (only the fist occurrence).
                for (int i = 0 ; i < textInfo.characterCount ; ++i)
                {
                    TMP_CharacterInfo c = textInfo.characterInfo[i];
                    if (textInfo.characterInfo[i].character == toFind)
                    {
                        // Update local position.
                        var l = embedThis.transform.localPosition;
                        // Only x and y change; the object's z is kept.
                        l.x = c.bottomLeft.x;
                        l.y = c.bottomLeft.y;
                        embedThis.transform.localPosition = l;

                        embedThis.transform.localScale = scaleAtMaxFontSize * fontSizeMul;

                        if (!embedThis.activeSelf)
                        {
                            embedThis.SetActive(true);
                        }

                        return;
                    }
                }
            }
        }
        // Reached when a precondition fails or no glyph matches, including empty text.
        if (embedThis != null && embedThis.activeSelf)
        {
            embedThis.SetActive(false);
        }
    }
}
