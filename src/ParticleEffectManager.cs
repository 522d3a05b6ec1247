/*
 * Spawns short-lived effect instances at given positions and destroys each one after
 * effectLifetime seconds. Each call does nothing when its prefab or target is missing.
 */
using UnityEngine;

public class ParticleEffectManager : MonoBehaviour
{
    [Header("Префабы эффектов")]
    public GameObject cloudDestroyEffect;
    public GameObject correctLetterEffect;
    public GameObject wrongLetterEffect;
    
    [Header("Настройки")]
    public float effectLifetime = 2f;
    
    public void SpawnCloudDestroyEffect(Vector3 position, Color cloudColor)
    {
        if (cloudDestroyEffect == null) return;
        
        GameObject effect = Instantiate(cloudDestroyEffect, position, Quaternion.identity);
        
        ParticleSystem ps = effect.GetComponent<ParticleSystem>();
        if (ps != null)
        {
            // The main module is a struct that writes through to its particle system, so setting
            // startColor on this local copy still tints the effect with the cloud's color.
            var main = ps.main;
            main.startColor = cloudColor;
        }
        
        Destroy(effect, effectLifetime);
    }
    
    public void SpawnCorrectLetterEffect(Vector3 position)
    {
        if (correctLetterEffect == null) return;
        
        GameObject effect = Instantiate(correctLetterEffect, position, Quaternion.identity);
        Destroy(effect, effectLifetime);
    }
    
    public void SpawnWrongLetterEffect(Vector3 position)
    {
        if (wrongLetterEffect == null) return;
        
        GameObject effect = Instantiate(wrongLetterEffect, position, Quaternion.identity);
        Destroy(effect, effectLifetime);
    }
    
    /// <summary>
    /// Parenting the effect to the target makes it follow that transform, and Unity also removes it
    /// if the target is destroyed before the lifetime runs out.
    /// </summary>
    public void SpawnEffectAtTransform(GameObject effectPrefab, Transform targetTransform)
    {
        if (effectPrefab == null || targetTransform == null) return;
        
        GameObject effect = Instantiate(effectPrefab, targetTransform.position, targetTransform.rotation);
        effect.transform.SetParent(targetTransform);
        
        Destroy(effect, effectLifetime);
    }
}
