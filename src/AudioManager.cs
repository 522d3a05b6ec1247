/*
 * Keeps a single audio hub alive across scene loads and reachable through Instance. It stops and
 * replaces the current voice clip on a dedicated source, and plays sound effects as one-shots that
 * can overlap.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [Header("Audio Sources")]
    public AudioSource musicSource;
    public AudioSource sfxSource;
    public AudioSource voiceSource;
    
    public static AudioManager Instance { get; private set; }
    
    /// <summary>
    /// The first instance claims Instance and survives scene loads; any later copy, such as one in
    /// a reloaded scene, destroys its own GameObject.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    
    public void PlayAnswerVoice(AudioClip clip)
    {
        // Stopping first lets a new answer voice cut off the previous one, so at most one voice
        // clip plays at a time.
        if (voiceSource.isPlaying)
        {
            voiceSource.Stop();
        }
        
        voiceSource.clip = clip;
        voiceSource.Play();
    }
    
    public void PlaySFX(AudioClip clip)
    {
        if (clip != null)
        {
            sfxSource.PlayOneShot(clip);
        }
    }
}
