/*
 * Relays named events to the sound manager. A bike state string sets a throttle sound and its
 * level; unknown states are ignored. Music and stinger names are passed through to the sound
 * manager unchanged.
 */
using System.Collections.Generic;
using UnityEngine;

public class FEIntroSound: MonoBehaviour
{

    private static Dictionary<string, int> nn; 


    void Start()
    {
  
    }

    void Update()
    {
    }

    public void PlayBikeSound(string stateOfBike)
    {
        switch (stateOfBike)
        {
            case "Start":
                UtilsMonoSceneSingleton<SoundMgr>.Instance.SetThrottleSound("ThrottleUp", 4.0f);
                break;
            case "Jump":
                UtilsMonoSceneSingleton<SoundMgr>.Instance.SetThrottleSound("ThrottleDown", 6.5f);
                break;
            case "Stop":
                UtilsMonoSceneSingleton<SoundMgr>.Instance.SetThrottleSound("Off", 0f);
                break;
        }
    }

    public void PlayMusic(string pieceOfMusic)
    {
        SoundMgr.MusicPlayer(pieceOfMusic, true, 0f);
    }

    public void PlayStinger(string pieceOfStinger)
    {
        SoundMgr.PlayStinger(pieceOfStinger, true);
    }
}
