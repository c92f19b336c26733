using UnityEngine;

// Scale the font of this object relative to another text object
// Meant to be used as a subTitle that scales off a title
[ExecuteInEditMode]
public class EKSubTextScale : MonoBehaviour
{
  /// <summary>
  /// Size of this text as a percentage of the font size of dependOn's text.
  /// </summary>
  public float percent;
  public UIText dependOn;
  public Transform samplePos;

  UIText registeredDependOn;
  TMPro.TextMeshPro textMPDependOn;
  TMPro.TextMeshPro textMP;
  UIText uiText;
  void OnEnable()
  {
    textMP = GetComponent<TMPro.TextMeshPro>();
    uiText = GetComponent<UIText>();
    if (dependOn)
    {
      textMPDependOn = dependOn.GetComponent<TMPro.TextMeshPro>();
      registeredDependOn = dependOn;
      // The exact UIText subscribed is kept so OnDisable unsubscribes the same one even if
      // dependOn is changed later.
      registeredDependOn.onTextChanged += Apply;
    }
    Apply(string.Empty);
  }

  void OnDisable()
  {
    if (registeredDependOn)
    {
      registeredDependOn.onTextChanged -= Apply;
    }
  }

  void Apply(string newText)
  {
    if (!textMP || !textMPDependOn)
    {
      return;
    }
    // Forces the source text to lay out first so its fontSize already reflects its current
    // content.
    textMPDependOn.ForceMeshUpdate();
    float size = textMPDependOn.fontSize * percent / 100;
    // The maximum is set as well so auto-sizing cannot grow the text beyond the derived size.
    textMP.fontSizeMax = size;
    textMP.fontSize = size;
    textMP.ForceMeshUpdate();
    if (uiText.onTextChanged != null)
    {
      // Re-raises this object's own text-changed event so its listeners, such as backgrounds,
      // resize to the new font size.
      uiText.onTextChanged(uiText.Text);
    }
  }
}
