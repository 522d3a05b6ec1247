/*
 * Plays one audio clip per call through a single AudioSource, shifting its pitch slightly at
 * random each time. Start creates the source if none is assigned and copies the volume field onto
 * it. SetVolume clamps the volume and then applies it.
 */
using UnityEngine;

public class AudioPhrasePlayer : MonoBehaviour
{
    [Header("Настройки аудио")]
    public AudioSource audioSource;
    public float volume = 1.0f;
    /// <summary>
    /// With the default 0.1, each PlayPhrase call picks a pitch between 0.9 and 1.1.
    /// </summary>
    public float pitchVariation = 0.1f;
    
    void Start()
    {
        // Если AudioSource не назначен, создаем его
        if (audioSource == null)
        {
            audioSource = gameObject.AddComponent<AudioSource>();
        }
        
        // Start copies the volume only once, so later changes reach the source only through
        // SetVolume.
        audioSource.volume = volume;
    }
    
    // Метод для воспроизведения аудиофразы
    public void PlayPhrase(AudioClip clip)
    {
        if (clip == null)
        {
            Debug.LogWarning("Попытка воспроизвести null аудиоклип");
            return;
        }
        
        if (audioSource == null)
        {
            Debug.LogError("AudioSource не назначен!");
            return;
        }
        
        // Немного варьируем питч для разнообразия
        audioSource.pitch = 1f + Random.Range(-pitchVariation, pitchVariation);
        
        // Воспроизводим звук
        audioSource.PlayOneShot(clip);
        
        Debug.Log($"Воспроизводится аудиофраза: {clip.name}");
    }
    
    // Остановить воспроизведение
    public void StopAllPhrases()
    {
        if (audioSource != null && audioSource.isPlaying)
        {
            audioSource.Stop();
        }
    }
    
    // Проверить, воспроизводится ли звук
    public bool IsPlaying()
    {
        return audioSource != null && audioSource.isPlaying;
    }
    
    // Установка громкости
    public void SetVolume(float newVolume)
    {
        // Clamp01 keeps the volume in the 0..1 range: 1.5 becomes 1 and -0.2 becomes 0. The value
        // is stored even when there is no source yet.
        volume = Mathf.Clamp01(newVolume);
        if (audioSource != null)
        {
            audioSource.volume = volume;
        }
    }
}
