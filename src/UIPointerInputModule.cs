/*
 * The game's pointer input module on the EventSystem, turning touches and clicks into UI presses.
 * Here the start delivers presses to the UI as messages, so the module only carries whether input
 * is accepted: UIDisableInput turns it off while a screen change must not be interrupted.
 */
using UnityEngine.EventSystems;

public class UIPointerInputModule : UIBehaviour
{
}
