/*
 * Shows the closing screen. At start it reads GameResultManager's counters to choose the good or
 * bad ending, then sets the background sprite, the result text and its colour, and the sound clip.
 * Next it fades the CanvasGroup in and plays the clip. Space or a left click exits only once the
 * fade-in has finished, Escape exits at any time, and an Invoke exits after autoCloseTime. Every
 * exit path goes through QuitGame, which fades out, waits, then calls Application.Quit.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class FinalSceneManager : MonoBehaviour
{
    [Header("Финальные спрайты")]
    public Sprite goodEndingSprite;
    public Sprite badEndingSprite;
    
    [Header("Финальные звуки")]
    public AudioClip goodEndingSound;
    public AudioClip badEndingSound;
    
    [Header("UI компоненты")]
    public Image backgroundImage;
    public Text resultText;
    public CanvasGroup canvasGroup;
    public AudioSource audioSource;
    
    [Header("Настройки")]
    public float fadeInDuration = 2.0f;
    /// <summary>
    /// The timer counts from Start, not from the end of the fade-in, so it also covers the 0.5 s
    /// delay and fadeInDuration; a value of 0 or less disables it.
    /// </summary>
    public float autoCloseTime = 10.0f; // Авто-выход через 10 сек
    
    private bool isGoodEnding;
    /// <summary>
    /// Set true only at the end of ShowFinalScene; it gates Space and click exits, but Escape and
    /// the auto-close timer ignore it.
    /// </summary>
    private bool canExit;
    
    /// <summary>
    /// DetermineEnding must run before SetupFinalScene, because SetupFinalScene reads isGoodEnding;
    /// alpha is zeroed first so the scene it configures is hidden until the fade-in.
    /// </summary>
    void Start()
    {
        // Скрываем сцену
        if (canvasGroup != null)
            canvasGroup.alpha = 0f;
        
        // Определяем концовку
        DetermineEnding();
        
        // Настраиваем финальную сцену
        SetupFinalScene();
        
        // Запускаем анимацию
        StartCoroutine(ShowFinalScene());
        
        // Авто-выход
        if (autoCloseTime > 0)
            Invoke("QuitGame", autoCloseTime);
    }
    
    void Update()
    {
        // Выход по любой клавише или клику (только после появления)
        if (canExit)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                QuitGame();
            }
        }
        
        // Быстрый выход по Escape
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            QuitGame();
        }
    }
    
    void DetermineEnding()
    {
        // Получаем результаты
        int losses, wins;
        GameResultManager.GetResults(out losses, out wins);
        
        // Определяем концовку
        isGoodEnding = !GameResultManager.ShouldShowBadEnding();
        
        Debug.Log($"Финальная сцена: Побед={wins}, Поражений={losses}, Финал={(isGoodEnding ? "ХОРОШИЙ" : "ПЛОХОЙ")}");
    }
    
    void SetupFinalScene()
    {
        // Устанавливаем спрайт фона
        if (backgroundImage != null)
        {
            // If the sprite for the chosen ending is unassigned, the background keeps the sprite
            // it already had; there is no fallback to the other ending's sprite.
            if (isGoodEnding && goodEndingSprite != null)
            {
                backgroundImage.sprite = goodEndingSprite;
            }
            else if (!isGoodEnding && badEndingSprite != null)
            {
                backgroundImage.sprite = badEndingSprite;
            }
        }
        
        // Устанавливаем текст результата
        if (resultText != null)
        {
            resultText.text = GameResultManager.GetResultDescription();
            
            // Цвет текста
            if (isGoodEnding)
            {
                resultText.color = Color.green;
            }
            else
            {
                resultText.color = Color.red;
            }
        }
        
        // Подготавливаем звук
        if (audioSource != null)
        {
            // The clip is only assigned here and played after the fade-in. If the chosen clip is
            // null, the source keeps any clip it already had, and ShowFinalScene would play that
            // one.
            AudioClip clip = isGoodEnding ? goodEndingSound : badEndingSound;
            if (clip != null)
            {
                audioSource.clip = clip;
                audioSource.loop = false; // Звук играет один раз
            }
        }
    }
    
    IEnumerator ShowFinalScene()
    {
        // Задержка перед показом
        yield return new WaitForSeconds(0.5f);
        
        // Плавное появление
        if (canvasGroup != null)
        {
            float elapsedTime = 0f;
            
            while (elapsedTime < fadeInDuration)
            {
                elapsedTime += Time.deltaTime;
                // Alpha rises linearly; with fadeInDuration 2, alpha is 0.5 after 1 s. If
                // fadeInDuration is 0 or less, the loop is skipped and the line after it snaps
                // alpha to 1.
                canvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsedTime / fadeInDuration);
                yield return null;
            }
            
            canvasGroup.alpha = 1f;
        }
        
        // Воспроизводим звук
        if (audioSource != null && audioSource.clip != null)
        {
            audioSource.Play();
        }
        
        // Разрешаем выход
        canExit = true;
        
        Debug.Log("Финальная сцена готова. Нажмите ПРОБЕЛ или ЛКМ для выхода.");
    }
    
    void QuitGame()
    {
        Debug.Log("Выход из игры...");
        
        StartCoroutine(FadeOutAndQuit());
    }
    
    IEnumerator FadeOutAndQuit()
    {
        if (canvasGroup != null)
        {
            float elapsedTime = 0f;
            float startAlpha = canvasGroup.alpha;
            
            while (elapsedTime < 1f)
            {
                elapsedTime += Time.deltaTime;
                // The Lerp factor is elapsedTime itself, so this fade lasts about one second
                // whatever fadeInDuration is; Lerp clamps factors above 1. With the wait below,
                // quitting takes about 1.5 s, and Application.Quit does nothing in the editor.
                canvasGroup.alpha = Mathf.Lerp(startAlpha, 0f, elapsedTime);
                yield return null;
            }
        }
        
        yield return new WaitForSeconds(0.5f);
        
        // ВЫХОД ИЗ ИГРЫ
        Application.Quit();
    }
    
    // Выход по кнопке UI
    public void OnQuitButtonPressed()
    {
        // Meant for a UI button; unlike Space or click, it is not gated by canExit, so it works
        // during the fade-in.
        QuitGame();
    }
}
