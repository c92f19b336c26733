/*
 * Only holds an Image field, itemImage, with no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class FELevelComplete : MonoBehaviour
{
    public Image itemImage;
    
}
