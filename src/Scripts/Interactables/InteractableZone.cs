/*
 * Marks an area where the player can press E, fading in an icon while the player stands inside a
 * zone that is available. The type decides the action: Granny starts a dialogue through
 * DialogueManager and locks the player's movement, while Phone and Girl pass sceneToLoad to
 * SceneLoader. When the dialogue ends, OnDialogueCompleted shuts a Granny zone off. It then either
 * makes a Phone zone available, loads a scene, or activates objectToActivate and makes a Girl zone
 * available, and finally unlocks movement. SetAvailable switches isAvailable, the collider and the
 * icon together, and may be called on another zone before that zone's Start has run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class InteractableZone : MonoBehaviour
{
    [Header("Настройки")]
    public InteractableType interactableType;
    public SpriteRenderer iconSpriteRenderer;
    public float fadeSpeed = 3f;
    public string sceneToLoad = "";
    
    [Header("Диалог")]
    public DialogueData dialogueData;
    
    [Header("Тип завершения диалога")]
    public DialogueCompletionType completionType;
    
    [Header("Объекты для активации")]
    public GameObject objectToActivate; // Для бабушки - девушка, для девушки - телефон
    
    private bool playerInZone = false;
    private float targetAlpha = 0f;
    private Color iconColor;
    private bool isAvailable = true;
    private bool isDialogueCompleted = false;
    /// <summary>
    /// Start checks this flag so that a Girl zone made available early keeps that state instead of
    /// being reset.
    /// </summary>
    private bool availabilitySet = false; // SetAvailable уже вызывали (например, до Start)
    private Collider2D zoneCollider;

    void Start()
    {
        // Before this line the collider is null, so an earlier SetAvailable call changes
        // isAvailable but leaves the collider untouched.
        zoneCollider = GetComponent<Collider2D>();
        
        Debug.Log($"[{interactableType}] Start called. GameObject active: {gameObject.activeSelf}");
        
        if (iconSpriteRenderer != null)
        {
            iconColor = iconSpriteRenderer.color;
            // The inspector RGB is kept; only the alpha is animated from here on.
            iconColor.a = 0f;
            iconSpriteRenderer.color = iconColor;
            Debug.Log($"[{interactableType}] Icon SpriteRenderer настроен");
        }
        else
        {
            Debug.LogError($"[{interactableType}] Icon Sprite Renderer не назначен!");
        }

        // Для телефона изначально делаем неактивной
        if (interactableType == InteractableType.Phone)
        {
            // Unlike the Girl case, this ignores availabilitySet, so the Phone is made unavailable
            // here even if SetAvailable(true) reached it earlier.
            SetAvailable(false);
        }

        // Для девушки изначально делаем неактивной, если её ещё не сделали доступной
        if (interactableType == InteractableType.Girl && !availabilitySet)
        {
            Debug.Log($"[Girl] Начинаю инициализацию. isAvailable будет false");
            SetAvailable(false);
            Debug.Log($"[Girl] После SetAvailable(false): isAvailable={isAvailable}, playerInZone={playerInZone}");
        }
    }

    void Update()
    {
        // Fading runs only while the zone is available; SetAvailable(false) sets the alpha to 0
        // directly instead.
        if (iconSpriteRenderer != null && isAvailable)
        {
            // With fadeSpeed 3, the alpha goes from 0 to 1 in about a third of a second.
            iconColor.a = Mathf.MoveTowards(iconColor.a, targetAlpha, fadeSpeed * Time.deltaTime);
            iconSpriteRenderer.color = iconColor;
        }

        if (playerInZone && Input.GetKeyDown(KeyCode.E) && isAvailable)
        {
            Debug.Log($"[{interactableType}] Нажата E, зона доступна: {isAvailable}");
            OnInteract();
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log($"[{interactableType}] OnTriggerEnter2D с объектом: {other.name}, тег: {other.tag}");
        
        // Entering while the zone is unavailable only logs a message and sets no state.
        if (other.CompareTag("Player") && isAvailable)
        {
            // Если это бабушка и диалог уже завершен - не показываем
            if (interactableType == InteractableType.Granny && isDialogueCompleted)
            {
                return;
            }
            
            playerInZone = true;
            targetAlpha = 1f;
            Debug.Log($"[{interactableType}] Игрок в зоне. playerInZone={playerInZone}, targetAlpha={targetAlpha}");
        }
        else if (other.CompareTag("Player") && !isAvailable)
        {
            Debug.Log($"[{interactableType}] Игрок в зоне, но зона недоступна. isAvailable={isAvailable}");
        }
    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Player"))
        {
            // Leaving clears the state even when the zone is unavailable.
            playerInZone = false;
            targetAlpha = 0f;
            Debug.Log($"[{interactableType}] Игрок вышел из зоны");
        }
    }

    public void OnInteract()
    {
        Debug.Log($"[{interactableType}] OnInteract вызван");
        
        switch (interactableType)
        {
            case InteractableType.Granny:
                // Once its dialogue is done, further E presses on a Granny zone do nothing.
                if (!isDialogueCompleted)
                {
                    StartDialogue();
                }
                break;
            case InteractableType.Phone:
                StartSceneLoad();
                break;
            case InteractableType.Girl:
                StartSceneLoad();
                break;
        }
    }

    private void StartDialogue()
    {
        // DialogueManager is looked up by searching the scene on every use. If it or dialogueData
        // is missing, nothing happens, and movement is not locked either.
        DialogueManager dialogueManager = FindObjectOfType<DialogueManager>();
        
        if (dialogueManager != null && dialogueData != null)
        {
            dialogueManager.StartDialogue(dialogueData, this);
            
            // Скрываем значок
            playerInZone = false;
            targetAlpha = 0f;
            // The flag is set when the dialogue starts, not when it ends, so the trigger and E
            // handling already treat the Granny as done during the conversation.
            isDialogueCompleted = true;
            
            // Блокируем движение игрока
            Player player = FindObjectOfType<Player>();
            if (player != null)
            {
                // Movement locked here is unlocked at the end of OnDialogueCompleted.
                player.LockMovement();
            }
        }
    }

    private void StartSceneLoad()
    {
        Debug.Log($"[{interactableType}] Запуск загрузки сцены: {sceneToLoad}");
        
        SceneLoader sceneLoader = FindObjectOfType<SceneLoader>();
        
        if (sceneLoader != null && !string.IsNullOrEmpty(sceneToLoad))
        {
            // The name is written into the shared loader first. LoadScene then ignores the request
            // if the loader is already loading.
            sceneLoader.sceneToLoad = sceneToLoad;
            sceneLoader.LoadScene();
        }
        else
        {
            Debug.LogError($"[{interactableType}] SceneLoader не найден или sceneToLoad пустое!");
        }
    }

    // Вызывается ПОСЛЕ завершения диалога
    public void OnDialogueCompleted()
    {
        Debug.Log($"[{interactableType}] OnDialogueCompleted вызван. completionType: {completionType}");
        
        // Отключаем зону бабушки после завершения диалога
        if (interactableType == InteractableType.Granny)
        {
            // The Granny zone is shut off before the completion action runs, so the player cannot
            // start it again.
            DisableGrannyZone();
        }

        // For any completionType not listed here, the method only unlocks movement.
        switch (completionType)
        {
            // Активируем телефон и анимируем бабушку
            case DialogueCompletionType.ActivatePhoneThenLoadScene:
                ActivatePhoneAndAnimate();
                break;

            // Сразу переходим в сцену (без дополнительных действий)
            case DialogueCompletionType.LoadSceneImmediately:
                LoadSceneAfterDialogue();
                break;

            // Активируем девушку для последующего диалога
            case DialogueCompletionType.ActivateGirlThenTalk:
                ActivateGirl();
                break;
        }
        
        // Разблокируем игрока
        Player player = FindObjectOfType<Player>();
        if (player != null)
        {
            player.UnlockMovement();
            Debug.Log("Движение игрока разблокировано");
        }
    }

    private void DisableGrannyZone()
    {
        Debug.Log("[Granny] Отключаем зону бабушки");
        
        // Отключаем SpriteRenderer
        if (iconSpriteRenderer != null)
        {
            iconSpriteRenderer.enabled = false;
        }

        // Отключаем коллайдер
        if (zoneCollider != null)
        {
            // Disabling the collider also stops further trigger events for this zone.
            zoneCollider.enabled = false;
        }

        // Устанавливаем isAvailable = false
        isAvailable = false;
        playerInZone = false;
        targetAlpha = 0f;
    }

    private void ActivatePhoneAndAnimate()
    {
        Debug.Log("[Granny] Активируем телефон");
        
        // Ищем телефон и делаем его доступным
        InteractableZone[] zones = FindObjectsOfType<InteractableZone>();
        // Only the first Phone zone found is made available. Without the include-inactive flag, a
        // Phone on an inactive object is not found.
        foreach (InteractableZone zone in zones)
        {
            if (zone.interactableType == InteractableType.Phone)
            {
                zone.SetAvailable(true);
                Debug.Log("[Phone] Зона телефона активирована");
                break;
            }
        }

        // Анимация бабушки
        Animator animator = GetComponentInParent<Animator>();
        if (animator != null)
        {
            animator.SetTrigger("FeelBad");
        }
    }

    private void LoadSceneAfterDialogue()
    {
        Debug.Log("[Granny] Загружаем сцену сразу");
        SceneLoader sceneLoader = FindObjectOfType<SceneLoader>();
        // Unlike StartSceneLoad, a missing loader or an empty name fails silently here.
        if (sceneLoader != null && !string.IsNullOrEmpty(sceneToLoad))
        {
            sceneLoader.sceneToLoad = sceneToLoad;
            sceneLoader.LoadScene();
        }
    }

    private void ActivateGirl()
    {
        Debug.Log("[Granny] Активируем девушку");
        
        if (objectToActivate != null)
        {
            // The object is activated before the zone search so that a Girl zone sitting on it is
            // switched on when SetAvailable runs.
            objectToActivate.SetActive(true);
            Debug.Log($"[Girl] Объект активирован: {objectToActivate.activeSelf}");
        }
        else
        {
            Debug.LogError("[Granny] objectToActivate не назначен!");
        }

        // Ищем девушку и делаем её доступной
        // Используем FindObjectsOfType с true для поиска НЕАКТИВНЫХ объектов тоже!
        InteractableZone[] zones = FindObjectsOfType<InteractableZone>(true);
        bool girlFound = false;
        
        foreach (InteractableZone zone in zones)
        {
            if (zone.interactableType == InteractableType.Girl)
            {
                Debug.Log($"[Granny] Найден Girl: {zone.gameObject.name}, активен: {zone.gameObject.activeSelf}");
                // Consider a Girl zone that has been inactive until now: its Start has not run
                // yet, so its collider reference is still null here. This call sets
                // availabilitySet, and when Start runs later it fetches the collider but skips
                // SetAvailable(false).
                zone.SetAvailable(true);
                girlFound = true;
                
                // Также выводим состояние коллайдера
                Collider2D col = zone.GetComponent<Collider2D>();
                Debug.Log($"[Girl] Коллайдер: {(col != null ? col.enabled.ToString() : "null")}");
                if (zone.iconSpriteRenderer != null)
                {
                    Debug.Log($"[Girl] SpriteRenderer: {zone.iconSpriteRenderer.enabled}");
                }
                break;
            }
        }
        
        if (!girlFound)
        {
            Debug.LogError("[Granny] Зона Girl не найдена на сцене!");
        }
        else
        {
            Debug.Log("[Granny] Девушка активирована успешно");
        }
    }

    // Метод для установки доступности зоны
    public void SetAvailable(bool available)
    {
        Debug.Log($"[{interactableType}] SetAvailable({available}) вызван. Текущий isAvailable: {isAvailable}");
        
        // availabilitySet is recorded on every call, whether true or false.
        isAvailable = available;
        availabilitySet = true;
        
        if (isAvailable)
        {
            Debug.Log($"[{interactableType}] Делаем зону доступной");
            
            // Включаем коллайдер
            if (zoneCollider != null)
            {
                zoneCollider.enabled = true;
                Debug.Log($"[{interactableType}] Коллайдер включен: {zoneCollider.enabled}");
            }
            
            // Включаем SpriteRenderer
            if (iconSpriteRenderer != null)
            {
                iconSpriteRenderer.enabled = true;
                Debug.Log($"[{interactableType}] SpriteRenderer включен: {iconSpriteRenderer.enabled}");
            }
            
            // Если игрок уже в зоне, сразу устанавливаем целевую альфу
            if (playerInZone)
            {
                // SetAvailable(false) does not clear playerInZone, so a player still standing in
                // the zone sees the icon again without having to re-enter.
                targetAlpha = 1f;
                Debug.Log($"[{interactableType}] Игрок уже в зоне, показываем значок");
            }
        }
        else
        {
            Debug.Log($"[{interactableType}] Делаем зону недоступной");
            targetAlpha = 0f;
            if (iconSpriteRenderer != null)
            {
                // The alpha is set to 0 here because Update stops fading while the zone is
                // unavailable.
                iconColor.a = 0f;
                iconSpriteRenderer.color = iconColor;
            }
            
            // Отключаем коллайдер
            if (zoneCollider != null)
            {
                zoneCollider.enabled = false;
            }
        }
        
        Debug.Log($"[{interactableType}] После SetAvailable: isAvailable={isAvailable}, targetAlpha={targetAlpha}");
    }
}
