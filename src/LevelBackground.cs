/*
 * A level kept across scene loads whose asset path is levelName under the Backgrounds resource
 * folder.
 */
using UnityEngine;

[RequireComponent(typeof(UtilsScene))]
public class LevelBackground : LevelBase
{
    public Color backgroundColour;
    public Color shadowColour = new Color(78.0f / 256.0f, 163.0f / 256.0f, 215.0f / 256.0f);

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public override string GetPath()
    {
        return "Assets/Resources/Backgrounds/" + this.levelName;
    }
}
