/*
 * Marks a component that sizes a backdrop to a UIText's text. It follows the text through
 * UIText.onTextChanged, so the interface itself asks for nothing more.
 */
public interface UITextBackgroundI
{
}
