using UnityEngine;

public class CoinsAudio : MonoBehaviour {

    public float coinSoundTime = 0.14f;
    public string coinSound = "GainCoin";
    private ParticleSystem coinsGainedParticles;
    float timeToCoinPlay;

    void Awake() {
        coinsGainedParticles = GetComponent<ParticleSystem>();
    }

    void OnEnable() {
        timeToCoinPlay = 0;
    }

    /// <summary>
    /// While particles emit, the coin sound plays each time the timer reloads, every coinSoundTime
    /// seconds; once they stop the component disables itself.
    /// </summary>
    void Update() {
        if (coinsGainedParticles.isPlaying && coinsGainedParticles.emissionRate > 0) {

            if (timeToCoinPlay > 0) {
                timeToCoinPlay -= Time.deltaTime;
                if (timeToCoinPlay <= 0) {
                    timeToCoinPlay = coinSoundTime;
                    SoundMgr.PlaySoundEffect(coinSound, gameObject);
                }
            }
            else {
                timeToCoinPlay = coinSoundTime;
                SoundMgr.PlaySoundEffect(coinSound, gameObject);
            }
        }
        else if (timeToCoinPlay != 0) {
            timeToCoinPlay = 0;
            enabled = false;
        }
    }
}
