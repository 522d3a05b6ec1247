/*
 * Runs a typing round in which clouds, one per entry in cloudPhrases, appear one at a time just
 * outside the camera view around the player. A coroutine spawns a cloud, wires its three events
 * back into this manager, and waits until that cloud is destroyed before it moves on to the next
 * phrase. A completion event counts the cloud as cleared. A hit event also costs a life, and
 * reaching zero lives ends the round as a loss, while getting through the whole list alive ends it
 * as a win. Both endings unlock the player, stop spawning and fade in a dark overlay and a result
 * text.
 */
using UnityEngine;
using System.Collections.Generic;

public class CloudGameManager : MonoBehaviour
{
    [Header("Префабы и ссылки")]
    public GameObject cloudPrefab;
    public Transform playerTransform;
    public Transform corridorBounds;
    
    [Header("Настройки игры")]
    public int maxLives = 3;
    public float cloudSpawnDelay = 1.5f;
    public float fixedPhraseTime = 10f;
    
    [Header("Фразы для облаков")]
    public List<CloudPhrase> cloudPhrases = new List<CloudPhrase>();
    
    public PatienceMeter patienceMeter;
    
    public AudioPhrasePlayer audioPlayer;
    public ParticleEffectManager particleEffectManager;
    public LevelResultTracker resultTracker;
    
    [Header("Экраны результатов")]
    public SpriteRenderer darkenScreen; // Темный экран для overlay
    public TextMesh gameOverText;       // Надпись при проигрыше
    public TextMesh gameWinText;        // Надпись при выигрыше
    
    /// <summary>
    /// Holds the clouds this manager created; an entry is removed when its cloud completes or hits
    /// the player, and the whole list is cleared on a loss.
    /// </summary>
    private List<GameObject> activeClouds = new List<GameObject>();
    /// <summary>
    /// Set when a cloud reports that it became visible and reset to null when it completes or hits;
    /// TextInputHandler reads it through GetActiveCloud to decide which cloud gets keystrokes.
    /// </summary>
    private CloudController currentActiveCloud;
    private int currentLife;
    /// <summary>
    /// Counts only clouds whose instance had a CloudController, and CheckForWin compares it against
    /// cloudPhrases.Count.
    /// </summary>
    private int cloudsSpawned;
    private int cloudsDestroyed;
    /// <summary>
    /// Gates the spawn loop, hit handling and, through IsGameActive, keyboard input; GameOver and
    /// GameWin set it to false.
    /// </summary>
    private bool gameActive = true;
    private Coroutine spawnCoroutine;
    
    // Ссылка на скрипт Player
    private Player playerScript;
    
    /// <summary>
    /// The Player lookup comes before InitializeGame because InitializeGame locks movement through
    /// playerScript; without a Player component the lock only logs a warning.
    /// </summary>
    void Start()
    {
        // Находим скрипт игрока
        if (playerTransform != null)
        {
            playerScript = playerTransform.GetComponent<Player>();
            if (playerScript == null)
            {
                Debug.LogError("На объекте игрока не найден скрипт Player!");
            }
        }
        
        InitializeGame();
        StartSpawningClouds();
    }
    
    void InitializeGame()
    {
        currentLife = maxLives;
        if (patienceMeter != null)
        {
            patienceMeter.SetMaxLives(maxLives);
        }
        
        cloudsSpawned = 0;
        cloudsDestroyed = 0;
        gameActive = true;
        
        // ЗАБЛОКИРОВАТЬ ДВИЖЕНИЕ ИГРОКА
        LockPlayerMovement();
        
        // Инициализация экранов
        InitializeResultScreens();
    }
    
    void LockPlayerMovement()
    {
        if (playerScript != null)
        {
            playerScript.LockMovement();
        }
        else
        {
            Debug.LogWarning("Player script не назначен!");
        }
    }
    
    void UnlockPlayerMovement()
    {
        if (playerScript != null)
        {
            playerScript.UnlockMovement();
        }
    }
    
    /// <summary>
    /// Each overlay is switched on but made fully transparent, so ShowResultScreen only has to
    /// raise alpha. darkenScreen keeps its own RGB, while each text gets its color replaced later.
    /// </summary>
    void InitializeResultScreens()
    {
        // Темный экран
        if (darkenScreen != null)
        {
            darkenScreen.gameObject.SetActive(true);
            Color color = darkenScreen.color;
            color.a = 0f;
            darkenScreen.color = color;
        }
        
        // Текст проигрыша
        if (gameOverText != null)
        {
            gameOverText.gameObject.SetActive(true);
            Color color = gameOverText.color;
            color.a = 0f;
            gameOverText.color = color;
        }
        
        // Текст выигрыша
        if (gameWinText != null)
        {
            gameWinText.gameObject.SetActive(true);
            Color color = gameWinText.color;
            color.a = 0f;
            gameWinText.color = color;
        }
    }
    
    /// <summary>
    /// Stopping any running routine first keeps two spawn loops from running in parallel.
    /// </summary>
    void StartSpawningClouds()
    {
        if (spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);
            
        spawnCoroutine = StartCoroutine(SpawnCloudsRoutine());
    }
    
    System.Collections.IEnumerator SpawnCloudsRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        
        // Создаем все облака по порядку
        for (int i = 0; i < cloudPhrases.Count; i++)
        {
            // Once the round has ended the loop breaks, and because gameActive is false,
            // CheckForWin below is skipped as well.
            if (!gameActive) break;
            
            Debug.Log($"Создаю облако {i + 1}/{cloudPhrases.Count} с фразой: {cloudPhrases[i].text}");
            
            GameObject cloud = SpawnCloud(cloudPhrases[i]);
            // A phrase whose spawn failed is skipped without being counted, so cloudsSpawned falls
            // short of cloudPhrases.Count and no win is declared later.
            if (cloud == null) continue;
            
            CloudController controller = cloud.GetComponent<CloudController>();
            if (controller == null) continue;
            
            cloudsSpawned++;
            
            // Небольшая задержка для настройки движения
            yield return new WaitForSeconds(0.1f);
            
            // Принудительно делаем облако видимым и активным
            ForceActivateCloud(controller);
            
            // Ждем пока облако уничтожится
            while (controller != null && controller.gameObject != null && gameActive)
            {
                // Unity's overloaded equality makes a destroyed controller compare equal to null.
                // This wait therefore ends once the Destroy issued by OnCloudCompleted or
                // OnPlayerHitByCloud takes effect, or as soon as the round ends.
                yield return null;
            }
            
            Debug.Log($"Облако {i + 1} уничтожено. Переход к следующему.");
            
            // Задержка между облаками
            yield return new WaitForSeconds(cloudSpawnDelay);
        }
        
        // После создания всех облаков проверяем условия победы
        if (gameActive)
        {
            CheckForWin();
        }
    }
    
    /// <summary>
    /// Both conditions must hold. For example, with 5 phrases where one spawn failed, cloudsSpawned
    /// is 4 and the round ends with only a logged warning and no result screen.
    /// </summary>
    void CheckForWin()
    {
        // Победа только если все облака были созданы и игрок выжил
        if (cloudsSpawned >= cloudPhrases.Count && currentLife > 0)
        {
            Debug.Log($"Все облака пройдены! Создано: {cloudsSpawned}, Уничтожено: {cloudsDestroyed}, Жизней осталось: {currentLife}");
            GameWin();
        }
        else
        {
            Debug.LogWarning($"Игра окончена, но победа не наступила. Создано: {cloudsSpawned}, Всего: {cloudPhrases.Count}, Жизней: {currentLife}");
        }
    }
    
    /// <summary>
    /// Returns null when cloudPrefab or playerTransform is missing, or when the prefab lacks a
    /// CloudController; in that last case the new instance is destroyed first. On success the cloud
    /// is parented under this manager and tracked in activeClouds.
    /// </summary>
    GameObject SpawnCloud(CloudPhrase phrase)
    {
        if (cloudPrefab == null) 
        {
            Debug.LogError("Не назначен cloudPrefab!");
            return null;
        }
        
        if (playerTransform == null)
        {
            Debug.LogError("Не назначен playerTransform!");
            return null;
        }
        
        Vector3 spawnPoint = GetRandomSpawnPoint();
        GameObject cloud = Instantiate(cloudPrefab, spawnPoint, Quaternion.identity);
        
        CloudController controller = cloud.GetComponent<CloudController>();
        if (controller == null)
        {
            Debug.LogError("На префабе облака нет CloudController!");
            Destroy(cloud);
            return null;
        }
        
        // Passes a copy of the player's position at spawn time, since Vector3 is a value type, so
        // later player movement does not change this argument.
        controller.Initialize(phrase, playerTransform.position, fixedPhraseTime);
        controller.OnPhraseCompleted += OnCloudCompleted;
        controller.OnPlayerHit += OnPlayerHitByCloud;
        controller.OnCloudVisible += OnCloudVisible;
        
        activeClouds.Add(cloud);
        cloud.transform.SetParent(transform);
        
        Debug.Log($"Облако создано в позиции: {spawnPoint}, летит к: {playerTransform.position}");
        
        return cloud;
    }
    
    void ForceActivateCloud(CloudController cloud)
    {
        if (cloud == null) return;
        
        // Форсированная активация облака
        cloud.ForceActivate();
    }
    
    /// <summary>
    /// Measures from the player rather than the camera center, using the orthographic view size.
    /// Example: orthographicSize 5 and aspect 16/9 give height 10 and width about 17.78. A left
    /// spawn then sits at player.x minus 10.89, with y within 3.33 of player.y. Returns
    /// Vector3.zero when the player or the main camera is missing.
    /// </summary>
    Vector3 GetRandomSpawnPoint()
    {
        if (playerTransform == null)
        {
            Debug.LogError("PlayerTransform не назначен!");
            return Vector3.zero;
        }
        
        Camera cam = Camera.main;
        if (cam == null)
        {
            Debug.LogError("Main camera не найдена!");
            return Vector3.zero;
        }
        
        float cameraHeight = cam.orthographicSize * 2f;
        float cameraWidth = cameraHeight * cam.aspect;
        
        Vector3 spawnPoint = Vector3.zero;
        // The integer overload of Random.Range excludes the upper bound, so side is 0 to 3 and
        // matches the four cases.
        int side = Random.Range(0, 4);
        
        switch (side)
        {
            case 0: // Слева
                spawnPoint = new Vector3(
                    playerTransform.position.x - (cameraWidth / 2) - 2f,
                    playerTransform.position.y + Random.Range(-cameraHeight/3, cameraHeight/3),
                    0
                );
                break;
                
            case 1: // Справа
                spawnPoint = new Vector3(
                    playerTransform.position.x + (cameraWidth / 2) + 2f,
                    playerTransform.position.y + Random.Range(-cameraHeight/3, cameraHeight/3),
                    0
                );
                break;
                
            case 2: // Сверху
                spawnPoint = new Vector3(
                    playerTransform.position.x + Random.Range(-cameraWidth/3, cameraWidth/3),
                    playerTransform.position.y + (cameraHeight / 2) + 2f,
                    0
                );
                break;
                
            case 3: // Снизу
                spawnPoint = new Vector3(
                    playerTransform.position.x + Random.Range(-cameraWidth/3, cameraWidth/3),
                    playerTransform.position.y - (cameraHeight / 2) - 2f,
                    0
                );
                break;
        }
        
        return spawnPoint;
    }
    
    /// <summary>
    /// Marks the cloud that just became visible as the one that receives typed letters.
    /// </summary>
    void OnCloudVisible(CloudController cloud)
    {
        Debug.Log("Облако стало видимым, активируем его");
        currentActiveCloud = cloud;
        if (currentActiveCloud != null)
        {
            currentActiveCloud.SetAsActive(true);
        }
    }
    
    /// <summary>
    /// A completed cloud costs no life. Destroying it lets the waiting spawn loop advance, and the
    /// particle effect takes the phrase's cloudColor.
    /// </summary>
    void OnCloudCompleted(CloudController cloud)
    {
        cloudsDestroyed++;
        if (particleEffectManager != null) particleEffectManager.SpawnCloudDestroyEffect(cloud.transform.position, cloud.GetPhrase().cloudColor);
        
        if (activeClouds.Contains(cloud.gameObject))
        {
            activeClouds.Remove(cloud.gameObject);
        }
        Destroy(cloud.gameObject);
        
        currentActiveCloud = null;
        
        Debug.Log($"Облако уничтожено (успешно). Всего: {cloudsDestroyed}/{cloudsSpawned}");
    }
    
    void OnPlayerHitByCloud(CloudController cloud, string phrase)
    {
        // Hits that arrive after the round has ended are ignored.
        if (!gameActive) return;
        
        Debug.Log($"Игрок поражен облаком с фразой: {phrase}");
        
        // A hit cloud also counts towards cloudsDestroyed, so that counter covers both outcomes.
        cloudsDestroyed++;
        
        if (audioPlayer != null && cloud.GetPhrase() != null && cloud.GetPhrase().audioClip != null)
        {
            audioPlayer.PlayPhrase(cloud.GetPhrase().audioClip);
        }
        
        // LoseLife may call GameOver here, which already clears activeClouds; the Contains check
        // below then finds nothing to remove.
        LoseLife();
        
        if (activeClouds.Contains(cloud.gameObject))
        {
            activeClouds.Remove(cloud.gameObject);
        }
        Destroy(cloud.gameObject);
        
        currentActiveCloud = null;
        
        Debug.Log($"Облако уничтожено (поражение). Всего: {cloudsDestroyed}/{cloudsSpawned}");
    }
    
    /// <summary>
    /// Example: with maxLives 3, the third hit brings currentLife to 0 and triggers GameOver; the
    /// meter is updated before that happens.
    /// </summary>
    void LoseLife()
    {
        currentLife--;
        
        if (patienceMeter != null)
        {
            patienceMeter.UpdateLives(currentLife);
        }
        
        Debug.Log($"Потеряна жизнь. Осталось: {currentLife}");
        
        if (currentLife <= 0)
        {
            GameOver();
        }
    }
    
    /// <summary>
    /// gameActive is cleared first so the spawn loop and hit handler stop reacting. The method then
    /// hides the object named Rolik, stops spawning, destroys every tracked cloud, starts the fade
    /// and reports the loss.
    /// </summary>
    void GameOver()
    {
        Debug.Log("Игра окончена - поражение!");
        gameActive = false;
        
        // РАЗБЛОКИРОВАТЬ ДВИЖЕНИЕ ИГРОКА
        UnlockPlayerMovement();
        
        // Поиск объекта Rolik
        GameObject rolik = GameObject.Find("Rolik");
        if (rolik != null)
        {
            rolik.SetActive(false);
        }
        else
        {
            Debug.LogWarning("Объект 'Rolik' не найден на сцене!");
        }
        
        if (spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);
        
        foreach (GameObject cloud in activeClouds)
        {
            if (cloud != null)
                Destroy(cloud);
        }
        activeClouds.Clear();
        
        StartCoroutine(ShowResultScreen(gameOverText, Color.red, "Зло внутри тебя растёт!", 1f));
        if (resultTracker != null) resultTracker.PlayerLost();
    }
    
    /// <summary>
    /// Reached from inside SpawnCloudsRoutine through CheckForWin, and that routine has no steps
    /// left after this call.
    /// </summary>
    void GameWin()
    {
        Debug.Log("Игра окончена - победа!");
        gameActive = false;
        
        // РАЗБЛОКИРОВАТЬ ДВИЖЕНИЕ ИГРОКА
        UnlockPlayerMovement();
        
        if (spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);
        
        // ВАЖНО: НЕ удаляем облака при победе - они останутся
        
        StartCoroutine(ShowResultScreen(gameWinText, Color.green, "Добро внутри тебя растёт!", 1f));
        if (resultTracker != null) resultTracker.PlayerWon();
    }
    
    /// <summary>
    /// Runs two fades of fadeDuration seconds each, with a 0.5 second pause between them. With
    /// fadeDuration 1, the overlay is opaque after about 1 s, and the text starts at about 1.5 s
    /// and is opaque at about 2.5 s.
    /// </summary>
    System.Collections.IEnumerator ShowResultScreen(TextMesh resultText, Color textColor, string message, float fadeDuration)
    {
        // 1. Затемнение экрана
        if (darkenScreen != null)
        {
            float elapsed = 0f;
            Color darkColor = darkenScreen.color;
            
            while (elapsed < fadeDuration)
            {
                elapsed += Time.deltaTime;
                // Mathf.Lerp clamps elapsed / fadeDuration to 1, so a final frame that overshoots
                // still gives an alpha of exactly 1.
                darkColor.a = Mathf.Lerp(0f, 1f, elapsed / fadeDuration);
                darkenScreen.color = darkColor;
                yield return null;
            }
        }
        
        // 2. Задержка перед появлением текста
        yield return new WaitForSeconds(0.5f);
        
        // 3. Появление текста
        if (resultText != null)
        {
            resultText.text = message;
            
            float elapsed = 0f;
            // The textColor passed in replaces the TextMesh's own color, and it starts at alpha 0
            // so the new message never shows up opaque.
            Color darkColor = textColor;
            darkColor.a = 0f;
            resultText.color = darkColor;
            
            while (elapsed < fadeDuration)
            {
                elapsed += Time.deltaTime;
                darkColor.a = Mathf.Lerp(0f, 1f, elapsed / fadeDuration);
                resultText.color = darkColor;
                yield return null;
            }
        }
    }
    
    public bool IsGameActive()
    {
        return gameActive;
    }
    
    public CloudController GetActiveCloud()
    {
        return currentActiveCloud;
    }
    
    /// <summary>
    /// Unsubscribes from every cloud still listed, so those clouds' events no longer call handlers
    /// on this manager.
    /// </summary>
    void OnDestroy()
    {
        // РАЗБЛОКИРОВАТЬ ДВИЖЕНИЕ ПРИ УНИЧТОЖЕНИИ МЕНЕДЖЕРА
        UnlockPlayerMovement();
        
        if (spawnCoroutine != null)
            StopCoroutine(spawnCoroutine);
            
        foreach (GameObject cloud in activeClouds)
        {
            CloudController controller = cloud?.GetComponent<CloudController>();
            if (controller != null)
            {
                controller.OnPhraseCompleted -= OnCloudCompleted;
                controller.OnPlayerHit -= OnPlayerHitByCloud;
                controller.OnCloudVisible -= OnCloudVisible;
            }
        }
    }
}

/// <summary>
/// One entry per cloud: text is the phrase, audioClip plays when that cloud hits the player, and
/// cloudColor tints its destroy effect.
/// </summary>
[System.Serializable]
public class CloudPhrase
{
    public string text;
    public AudioClip audioClip;
    public Color cloudColor = Color.white;
}
