/*
 * Spawns clouds at regular intervals on an edge of a renderer's bounds, giving each a random speed
 * and scale, as long as fewer than maxClouds CloudController objects exist in the scene. It starts
 * only if a CloudGameManager is found in the scene, and then loops every spawnInterval seconds. It
 * neither calls Initialize nor subscribes to events on the clouds it creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudSpawner : MonoBehaviour
{
    [Header("Настройки спавна")]
    public GameObject cloudPrefab;
    public Transform spawnArea;
    public Transform playerTarget;
    public float spawnInterval = 3f;
    public int maxClouds = 1;
    
    [Header("Случайные параметры")]
    public Vector2 speedRange = new Vector2(1f, 3f);
    public Vector2 sizeRange = new Vector2(0.8f, 1.2f);
    
    private CloudGameManager gameManager;
    private Coroutine spawnCoroutine;
    
    void Start()
    {
        gameManager = FindObjectOfType<CloudGameManager>();
        
        if (gameManager != null)
        {
            StartSpawning();
        }
    }
    
    void StartSpawning()
    {
        if (spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);
            
        spawnCoroutine = StartCoroutine(SpawnClouds());
    }
    
    /// <summary>
    /// Nothing in this class ends the loop once it has started; the check runs first, so the first
    /// attempt happens immediately.
    /// </summary>
    System.Collections.IEnumerator SpawnClouds()
    {
        while (true)
        {
            if (CanSpawnCloud())
            {
                SpawnRandomCloud();
            }
            
            yield return new WaitForSeconds(spawnInterval);
        }
    }
    
    /// <summary>
    /// Counts every CloudController in the scene, including clouds made by CloudGameManager, so
    /// with maxClouds at 1 nothing spawns here while any other cloud exists.
    /// </summary>
    bool CanSpawnCloud()
    {
        int currentClouds = FindObjectsOfType<CloudController>().Length;
        return currentClouds < maxClouds;
    }
    
    void SpawnRandomCloud()
    {
        if (cloudPrefab == null || spawnArea == null || playerTarget == null)
            return;
        
        Vector3 spawnPosition = GetRandomSpawnPosition();
        
        GameObject cloud = Instantiate(cloudPrefab, spawnPosition, Quaternion.identity);
        
        CloudController controller = cloud.GetComponent<CloudController>();
        if (controller != null)
        {
            // The float overload of Random.Range includes both ends, so speed falls in 1 to 3 by
            // default, and the size scales all three axes equally.
            float randomSpeed = Random.Range(speedRange.x, speedRange.y);
            float randomSize = Random.Range(sizeRange.x, sizeRange.y);
            
            controller.moveSpeed = randomSpeed;
            cloud.transform.localScale = Vector3.one * randomSize;
        }
    }
    
    /// <summary>
    /// Picks one of the four edges of the spawnArea renderer's world bounds and a random point
    /// along it, with z forced to 0. Example: for bounds from (-10,-5) to (10,5), side 1 gives x 10
    /// and y in -5 to 5. Returns zero when there is no renderer.
    /// </summary>
    Vector3 GetRandomSpawnPosition()
    {
        if (spawnArea == null)
            return Vector3.zero;
            
        Renderer areaRenderer = spawnArea.GetComponent<Renderer>();
        if (areaRenderer == null)
            return Vector3.zero;
            
        Bounds bounds = areaRenderer.bounds;
        Vector3 position = Vector3.zero;
        
        int side = Random.Range(0, 4);
        
        switch (side)
        {
            case 0:
                position = new Vector3(bounds.min.x, Random.Range(bounds.min.y, bounds.max.y), 0);
                break;
            case 1:
                position = new Vector3(bounds.max.x, Random.Range(bounds.min.y, bounds.max.y), 0);
                break;
            case 2:
                position = new Vector3(Random.Range(bounds.min.x, bounds.max.x), bounds.max.y, 0);
                break;
            case 3:
                position = new Vector3(Random.Range(bounds.min.x, bounds.max.x), bounds.min.y, 0);
                break;
        }
        
        return position;
    }
    
    void OnDrawGizmos()
    {
        if (spawnArea != null)
        {
            Gizmos.color = Color.blue;
            // The editor gizmo is sized by spawnArea's position and local scale, not by the
            // renderer bounds used for spawning.
            Gizmos.DrawWireCube(spawnArea.position, spawnArea.localScale);
        }
    }
}
