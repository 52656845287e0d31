using UnityEngine;

/// <summary>
/// Plays the game's sounds on the two AudioSources of the "SoundManager" object: the first, which
/// the sound switch turns off, for melodies; the second for effects at a slightly random pitch.
/// </summary>
public class SoundManagerScript : MonoBehaviour
{
    public static SoundManagerScript instance;

    public float lowPitchRange = 0.95f;
    public float highPitchRange = 1.05f;

    private AudioSource musicSource;
    private AudioSource efxSource;

    void Awake()
    {
        instance = this;
        AudioSource[] sources = GetComponents<AudioSource>();
        musicSource = sources[0];
        efxSource = sources[1];
    }

    public void PlaySingle(AudioClip clip)
    {
        musicSource.clip = clip;
        musicSource.Play();
    }

    public void RandomizeSfx(AudioClip clip)
    {
        efxSource.pitch = Random.Range(lowPitchRange, highPitchRange);
        efxSource.clip = clip;
        efxSource.Play();
    }
}
