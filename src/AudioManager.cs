using UnityEngine;

/// <summary>
/// Persistent singleton that drives the beat clock from the music position and forwards each new
/// beat to GameManager.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public static AudioManager instance = null;

    public AudioSource hitSFXPlayer;
    public AudioSource missSFXPlayer;
    public AudioSource musicSource;

    public int BPM = 140;

    long lastBeat = 0L;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this) // keep the first instantiation
        {
            // A duplicate is destroyed immediately so its Update never runs and never fires a
            // second OnBeat on the same beat.
            DestroyImmediate(gameObject);
            return;
        }

        DontDestroyOnLoad(gameObject);
    }

    public void HitSFX()
    {
        hitSFXPlayer.Play();
    }

    public void MissSFX()
    {
        missSFXPlayer.Play();
    }

    public void Update()
    {
        if (musicSource.isPlaying)
        {
            // Compute the duration of a beat in milliseconds
            double msPerBeat = 60000.0 / BPM;

            // Compute the current time of the song in milliseconds
            long currTime = (long)(musicSource.time * 1000.0);

            // Detect crossing a beat boundary
            long currBeat = (long)(currTime / msPerBeat);
            // Fires once per beat boundary; at 140 BPM a beat is 60000 / 140 = 428.57 ms, so 1000 ms
            // of song is beat 2. A song restart rewinds time and fires again on the lower beat.
            if (currBeat != lastBeat)
            {
                lastBeat = currBeat;

                GameManager.instance.OnBeat();
            }
        }
    }
}
