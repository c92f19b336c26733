/*
 * The game's own image component. Everything the game asks of it (sprite, colour) is what a uGUI
 * Image already does, so it is an Image that screens can list apart from plain images.
 */
using UnityEngine.UI;

public class UIImagePro : Image
{
}
