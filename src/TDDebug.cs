/*
 * Holds a scene-wide showGizmos switch on a single TDDebug component reached through Singleton.
 */
using UnityEngine;

public class TDDebug : MonoBehaviour {

    [SerializeField]
    private bool mShowGizmos = true;

    #region Singleton
    private static TDDebug singleton = null;
    #endregion

    #region Properties
    public bool showGizmos
    {
        get
        {
            return mShowGizmos;
        }
        set
        {
            if (mShowGizmos != value)
            {
                mShowGizmos = value;
            }
        }
    }
    #endregion

    // Retrieve this class's singleton.
    public static TDDebug Singleton
    {
        get
        {
            // Unity's null test also treats a destroyed component as missing, which reruns the
            // search. More than one instance throws, none creates a new GameObject carrying one,
            // and exactly one gets cached.
            if (!singleton)
            {
                Object[] objs = FindObjectsOfType(typeof(TDDebug));

                if (objs.Length > 1)
                {
                    throw new System.Exception("Only one object of type MTDDebug should exist");
                }

                if (objs.Length == 0)
                {
                    GameObject go = new GameObject();
                    go.name = "MTDDebug";
                    singleton = go.AddComponent(typeof(TDDebug)) as TDDebug;
                }
                else
                {
                    singleton = (TDDebug)objs[0];
                }
            }

            return singleton;
        }
    }
    #region Base class overrides
    void Start () {
    }
    
    void Update () {
    }
    #endregion
}
