/*
 * Moves a cloud carrying a phrase in a straight line toward a fixed point and lets the player type
 * that phrase letter by letter. Initialize stores the phrase, the target and the time limit, works
 * out the speed and turns on Update, which moves, spins, counts down and checks the distance each
 * frame. OnPlayerHit is raised at most once, when the cloud comes within 0.3 units of the target
 * or when the timer runs out, whichever happens first. After the last letter is typed,
 * OnPhraseCompleted is raised, either straight away or one second later when destroyParticles is
 * set. OnBecameVisible raises OnCloudVisible only the first time; ForceActivate raises it without
 * that check.
 */
using UnityEngine;
using System;

public class CloudController : MonoBehaviour
{
    [Header("Настройки")]
    public float moveSpeed = 2f;
    public float rotationSpeed = 30f;
    public Color activeColor = Color.yellow;
    public Color correctLetterColor = Color.red;
    public Color normalLetterColor = Color.black;
    
    [Header("Компоненты")]
    public TextMesh phraseText;
    public SpriteRenderer cloudSprite;
    public ParticleSystem destroyParticles;
    
    // События
    public event Action<CloudController> OnPhraseCompleted;
    public event Action<CloudController, string> OnPlayerHit;
    public event Action<CloudController> OnCloudVisible;
    
    // Данные
    private CloudPhrase phraseData;
    private Vector3 targetPosition;
    private float timeToReachTarget;
    private float timer;
    private bool isActive = false;
    private bool isVisibleToCamera = false;
    private int currentLetterIndex = 0;
    private Color originalColor;
    private bool isInitialized = false;
    private bool alreadyHit = false;
    
    void Start()
    {
        // Запускаем движение после задержки
        StartCoroutine(StartMovementAfterDelay(0.5f));
    }
    
    System.Collections.IEnumerator StartMovementAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        
        // Initialize already sets isActive, so this delayed step changes something only if
        // isActive has been cleared again by then.
        if (!isActive && isInitialized)
        {
            isActive = true;
        }
    }
    
    void Update()
    {
        // Before Initialize, and after the phrase is completed, nothing moves and the timer does
        // not count down.
        if (!isActive || !isInitialized) return;
        
        MoveTowardsTarget();
        RotateCloud();
        UpdateTimer();
        // After a hit, movement and the countdown continue, but alreadyHit blocks any further hit
        // events.
        CheckIfReachedTarget();
    }
    
    // Инициализация облака
    public void Initialize(CloudPhrase phrase, Vector3 playerPosition, float timeLimit)
    {
        phraseData = phrase;
        targetPosition = playerPosition;
        timeToReachTarget = timeLimit;
        timer = timeLimit;
        
        // Рассчитываем скорость
        float distance = Vector3.Distance(transform.position, targetPosition);
        // Speed is distance divided by time, with a floor of 1. A cloud 10 units away with a 5
        // second limit moves at 2 units per second. A cloud 2 units away with the same limit would
        // get 0.4, which is raised to 1.
        moveSpeed = Mathf.Max(1f, distance / timeLimit);
        
        InitializeVisuals();
        isInitialized = true;
        isActive = true;
        
        Debug.Log($"Облако инициализировано. Фраза: {phrase.text}, Цель: {targetPosition}, Скорость: {moveSpeed}");
    }
    
    void InitializeVisuals()
    {
        if (cloudSprite != null)
        {
            originalColor = cloudSprite.color;
        }
        
        if (phraseText != null && phraseData != null)
        {
            phraseText.text = phraseData.text;
            phraseText.anchor = TextAnchor.MiddleCenter;
            phraseText.alignment = TextAlignment.Center;
            UpdateTextColors();
        }
    }
    
    void MoveTowardsTarget()
    {
        // ДВИГАЕМСЯ СТРОГО К ИГРОКУ
        Vector3 direction = (targetPosition - transform.position).normalized;
        // The direction is worked out again every frame from the current position. A step that
        // passes the target is therefore turned back on the next frame.
        transform.position += direction * moveSpeed * Time.deltaTime;
    }

    void CheckIfReachedTarget()
    {
        // Если уже ударили - выходим
        if (alreadyHit)
            return;
        
        // The 0.3 radius still catches a fast cloud whose steps never land exactly on the target:
        // at 6 units per second and 60 frames per second, each step is 0.1.
        float distance = Vector3.Distance(transform.position, targetPosition);
        
        // Если дошли до игрока (небольшая дистанция для компенсации скорости)
        if (distance <= 0.3f)
        {
            OnHitPlayer();
        }
    }
    
    void RotateCloud()
    {
        transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }
    
    void UpdateTimer()
    {
        timer -= Time.deltaTime;
        // The timer and the distance check both lead to OnHitPlayer, and the alreadyHit flag stops
        // the second one.
        if (timer <= 0 && !alreadyHit)
        {
            Debug.Log("Время вышло!");
            OnHitPlayer();
        }
    }
    
    void OnHitPlayer()
    {
        // Чтобы событие сработало только один раз
        if (alreadyHit)
            return;
        
        // The flag is set before the event is raised, so a call made from inside a handler returns
        // early.
        alreadyHit = true;
        
        Debug.Log($"Облако достигло игрока. Фраза: {phraseData?.text}, Расстояние: {Vector3.Distance(transform.position, targetPosition)}");
        
        // With no subscribers or no phrase, the flag is still set but nothing is raised.
        if (OnPlayerHit != null && phraseData != null)
        {
            OnPlayerHit(this, phraseData.text);
        }
    }
    
    // Попытка ввести букву
    public bool TryTypeLetter(char letter)
    {
        // Once every letter has been typed, further calls return false and change nothing.
        if (phraseData == null || currentLetterIndex >= phraseData.text.Length)
            return false;
        
        // Only the next untyped character is compared, and case is ignored, so typing 'A' matches
        // 'a'. A wrong letter leaves the index where it was and returns false.
        char currentChar = char.ToLower(letter);
        char requiredChar = char.ToLower(phraseData.text[currentLetterIndex]);
        
        if (currentChar == requiredChar)
        {
            currentLetterIndex++;
            UpdateTextColors();
            
            if (currentLetterIndex >= phraseData.text.Length)
            {
                OnPhraseComplete();
            }
            return true;
        }
        
        return false;
    }
    
    void UpdateTextColors()
    {
        if (phraseText == null || phraseData == null) return;
        
        string coloredText = "";
        // Each character gets its own color tag. For "cat" with index 1, 'c' uses
        // correctLetterColor, while 'a' and 't' use normalLetterColor. The whole string is rebuilt
        // on every correct letter.
        for (int i = 0; i < phraseData.text.Length; i++)
        {
            if (i < currentLetterIndex)
            {
                coloredText += "<color=#" + ColorUtility.ToHtmlStringRGB(correctLetterColor) + ">";
                coloredText += phraseData.text[i];
                coloredText += "</color>";
            }
            else
            {
                coloredText += "<color=#" + ColorUtility.ToHtmlStringRGB(normalLetterColor) + ">";
                coloredText += phraseData.text[i];
                coloredText += "</color>";
            }
        }
        // This replaces the plain text set in InitializeVisuals and relies on the TextMesh
        // rendering color tags.
        phraseText.text = coloredText;
    }
    
    void OnPhraseComplete()
    {
        Debug.Log("Уничтожаем облако с фразой: " + phraseData.text);
        // Clearing isActive stops Update, so once the phrase is complete the timer can no longer
        // cause a hit.
        isActive = false;
        
        // Эффект уничтожения
        if (destroyParticles != null)
        {
            destroyParticles.Play();
            cloudSprite.enabled = false;
            if (phraseText != null)
            {
                phraseText.gameObject.SetActive(false);
            }
            // The sprite and text are hidden at once, but OnPhraseCompleted waits for the
            // coroutine. This component does not destroy itself; that is left to the event's
            // handlers.
            StartCoroutine(DestroyAfterParticles());
        }
        else
        {
            // Если нет эффекта, уничтожаем сразу
            if (OnPhraseCompleted != null)
            {
                OnPhraseCompleted(this);
            }
        }
    }
    
    System.Collections.IEnumerator DestroyAfterParticles()
    {
        yield return new WaitForSeconds(1f);
        if (OnPhraseCompleted != null)
        {
            OnPhraseCompleted(this);
        }
    }
    
    // Установить облако как активное 
    public void SetAsActive(bool active)
    {
        if (cloudSprite != null)
        {
            // False restores the sprite color captured in InitializeVisuals.
            cloudSprite.color = active ? activeColor : originalColor;
        }
    }
    
    void OnBecameVisible()
    {
        if (!isVisibleToCamera)
        {
            isVisibleToCamera = true;
            if (OnCloudVisible != null)
            {
                OnCloudVisible(this);
            }
        }
    }
    
    public CloudPhrase GetPhrase() => phraseData;
    
    public bool IsVisibleToCamera() => isVisibleToCamera;
    
    /// <summary>
    /// While the cloud is active, the timer keeps falling after it reaches zero, so this can return
    /// a negative value.
    /// </summary>
    public float GetRemainingTime() => timer;
    
    // Принудительная активация для случая, когда облако спавнится внутри экрана
    public void ForceActivate()
    {
        isVisibleToCamera = true;
        if (OnCloudVisible != null)
        {
            OnCloudVisible(this);
        }
    }
}
