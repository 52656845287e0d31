using UnityEngine;

/// <summary>
/// The game's clips: Melodies ("mN" plays Melodies[N-1]), the six Original notes, and
/// Original_other (0 the enter music, 1 the start music).
/// </summary>
public class Sounds : MonoBehaviour
{
    public static Sounds instance;

    public AudioClip[] Melodies;
    public AudioClip[] Original;
    public AudioClip[] Original_other;

    void Awake()
    {
        instance = this;
    }
}
