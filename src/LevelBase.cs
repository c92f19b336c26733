/*
 * Base for level components, with the asset path left to subclasses. Editing turns the editor-only
 * and play-mode object sets on and off in opposite directions. CopyAnimated moves objects tagged
 * "Animated" that sit under editor objects into the animatedItems container, and returns the
 * hidden originals so ReShowAnimated can bring them back.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(UtilsScene))]
public abstract class LevelBase : MonoBehaviour
{
    public string levelName;

    /// <summary>
    /// Container that holds the play copies of animated objects.
    /// </summary>
    public GameObject animatedItems;

    public List<GameObject> editorObjects;
    public List<GameObject> playObjects;

    abstract public string GetPath();

    /// <summary>
    /// Serialized but hidden; change it through Editing so both object sets are updated.
    /// </summary>
    [SerializeField]
    [HideInInspector]
    private bool editing;

    public void ReShowAnimated(List<GameObject> list)
    {
        foreach (GameObject i in list)
        {
            i.SetActive(true);
        }
    }

    /// <summary>
    /// For each active "Animated" object, walks up its parents, and the nearest match decides.
    /// Under another "Animated" object it is logged and skipped. Inside animatedItems, meaning an
    /// earlier copy, it is destroyed. Under an editor object it is cloned into animatedItems, while
    /// the original is hidden and returned. Under none of these it is left alone. With
    /// animatedItems unset the list is empty.
    /// </summary>
    public List<GameObject> CopyAnimated()
    {
        List<GameObject> list = new List<GameObject>();
        if (animatedItems)
        {
            GameObject[] tmp = GameObject.FindGameObjectsWithTag("Animated");
            for (int i = 0; i < tmp.Length; i++)
            {
                if (tmp[i].gameObject.activeInHierarchy)
                {
                    Transform t = tmp[i].transform.parent;
                    int state = -1;
                    while(t != null && state == -1)
                    {
                        if(t.tag == "Animated")
                        {
                            Debug.LogError(tmp[i].name + "has animated tag and is a child of "+t.name+" which also has the animated tag, please remove the tag from the child");
                            state = -1;
                            break;
                        }
                        if(t == animatedItems.transform)
                        {
                            state = 0;
                            break;
                        }
                        foreach(GameObject g in editorObjects)
                        {
                            if (t == g.transform)
                            {
                                state = 1;
                                break;
                            }
                        }
                        t = t.parent;
                    }
                    if(state == 0)
                    {
                        DestroyImmediate(tmp[i]);
                    }
                    else if(state == 1)
                    {
                        // The clone gets the original's world position and rotation, and takes its
                        // world scale as local scale.
                        GameObject tObj = Instantiate(tmp[i].gameObject) as GameObject;
                        tObj.transform.SetParent(animatedItems.transform, true);
                        tObj.transform.position = tmp[i].transform.position;
                        tObj.transform.localScale = tmp[i].transform.lossyScale;
                        tObj.transform.rotation = tmp[i].transform.rotation;
                        // The original is only hidden, so ReShowAnimated can reactivate it.
                        tmp[i].gameObject.SetActive(false);
                        list.Add(tmp[i].gameObject);
                    }
                }
            }
        }
        return list;
    }

    public bool Editing
    {
        get { return editing; }
        // Setting the current value does nothing; a change reapplies both object sets.
        set { if (value == editing) return; editing = value; UpdateEditing(); }
    }

    void Awake()
    {
    }

    public void UpdateEditing()
    {
        SetEditingObjects(editing);
        SetPlayModeObjects(!editing);
    }

    public void SetEditingObjects(bool enabled)
    {
        foreach (GameObject i in editorObjects)
        {
			// Unset or destroyed entries are skipped.
			if(i)
			{
            	i.SetActive(enabled);
			}
        }
    }

    public void SetPlayModeObjects(bool enabled)
    {
        foreach (GameObject i in playObjects)
        {
			if(i)
			{
            	i.SetActive(enabled);
			}
        }
    }
}
