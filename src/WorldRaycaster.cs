/*
 * A GraphicRaycaster whose sortOrderPriority comes from the serialized SortOrder field. The
 * EventSystem can then order its hits against other raycasters by an explicit value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// This script requries us to sort our layers in a specific way so we have lower-level UI above higher level UI.
/// </summary>
public class WorldRaycaster : GraphicRaycaster
{
    [SerializeField]
    private int SortOrder;
    [SerializeField]
    private int pre461Priority = 3;

    public override int sortOrderPriority
    {
        get { return SortOrder; }
    }
        
}
