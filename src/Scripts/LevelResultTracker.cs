/*
 * Handles the outcome of one mini-game scene. Other scripts call RecordWin or RecordLoss, or their
 * aliases PlayerWon and PlayerLost; the first call shows the matching text with a one-second fade,
 * reports it to GameResultManager, and schedules LoadNextScene after resultDisplayTime. Once a
 * result is in, Space, a click or SkipToNextScene can move on early. LoadNextScene starts at most
 * one transition: it fades an overlay to opaque, then loads nextSceneName or a scene mapped from
 * the current scene's name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelResultTracker : MonoBehaviour
{
    [Header("Настройки переходов")]
    public float resultDisplayTime = 5.0f;
    /// <summary>
    /// When empty, TransitionToNextScene picks the next scene from the current scene's name
    /// instead.
    /// </summary>
    public string nextSceneName = "";
    
    [Header("Объекты результатов")]
    public GameObject gameOverText;
    public GameObject gameWinText;
    
    [Header("Эффекты перехода")]
    public CanvasGroup fadeCanvasGroup;
    public float fadeDuration = 1.5f;
    
    /// <summary>
    /// Only the first result counts; a later RecordWin or RecordLoss returns at once, so a win
    /// followed by a loss is recorded as one win.
    /// </summary>
    private bool resultRecorded = false;
    private bool isTransitioning = false;
    
    void Start()
    {
        // Скрываем оба текста
        if (gameOverText != null) gameOverText.SetActive(false);
        if (gameWinText != null) gameWinText.SetActive(false);
        
        // Скрываем фейт
        if (fadeCanvasGroup != null)
        {
            // The overlay object is deactivated so it does not cover the level;
            // TransitionToNextScene reactivates it before fading.
            fadeCanvasGroup.gameObject.SetActive(false);
            fadeCanvasGroup.alpha = 0f;
        }
        
        Debug.Log($"{gameObject.scene.name}: Трекер результатов инициализирован");
    }
    
    void Update()
    {
        // Досрочный переход по клику после показа результата
        if (resultRecorded && !isTransitioning)
        {
            // The 2-second minimum is measured from scene load, not from the result, so a result
            // recorded after 2 s can be skipped immediately.
            if ((Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0)) &&
                Time.timeSinceLevelLoad > 2.0f)
            {
                LoadNextScene();
            }
        }
    }
    
    public void RecordWin()
    {
        if (resultRecorded) return;
        
        Debug.Log($"{gameObject.scene.name}: ПОБЕДА!");
        
        // Показываем текст победы
        if (gameWinText != null)
        {
            gameWinText.SetActive(true);
            StartCoroutine(ShowTextWithAnimation(gameWinText));
        }
        
        // Записываем результат в менеджер
        GameResultManager.AddWin();
        
        // Переход к следующей сцене после показа результата
        Invoke("LoadNextScene", resultDisplayTime);
        
        // Update's early-advance check and SkipToNextScene both rely on this flag, which is set
        // only after the result is sent and the timer is scheduled.
        resultRecorded = true;
    }
    
    public void RecordLoss()
    {
        if (resultRecorded) return;
        
        Debug.Log($"{gameObject.scene.name}: ПОРАЖЕНИЕ!");
        
        // Показываем текст поражения
        if (gameOverText != null)
        {
            gameOverText.SetActive(true);
            StartCoroutine(ShowTextWithAnimation(gameOverText));
        }
        
        // Записываем результат в менеджер
        GameResultManager.AddLoss();
        
        // Переход к следующей сцене после показа результата
        Invoke("LoadNextScene", resultDisplayTime);
        
        resultRecorded = true;
    }
    
    System.Collections.IEnumerator ShowTextWithAnimation(GameObject textObject)
    {
        // Простая анимация появления текста (fade in)
        if (textObject != null)
        {
            // An existing CanvasGroup is reused, otherwise one is added; its alpha fades every
            // child of the text object.
            CanvasGroup textCanvasGroup = textObject.GetComponent<CanvasGroup>();
            if (textCanvasGroup == null)
                textCanvasGroup = textObject.AddComponent<CanvasGroup>();
            
            textCanvasGroup.alpha = 0f;
            
            float elapsedTime = 0f;
            float fadeInTime = 1.0f;
            
            while (elapsedTime < fadeInTime)
            {
                elapsedTime += Time.deltaTime;
                // The Lerp factor is elapsedTime directly, which equals the fade fraction only
                // because fadeInTime is 1; Lerp clamps factors above 1.
                textCanvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsedTime);
                yield return null;
            }
            
            textCanvasGroup.alpha = 1f;
        }
    }
    
    void LoadNextScene()
    {
        // Both the timed Invoke and an early click end up here, so this flag lets only the first
        // of them start a transition.
        if (isTransitioning) return;
        
        isTransitioning = true;
        
        // Отменяем все Invoke вызовы чтобы не было двойного перехода
        CancelInvoke("LoadNextScene");
        
        StartCoroutine(TransitionToNextScene());
    }
    
    System.Collections.IEnumerator TransitionToNextScene()
    {
        Debug.Log($"Начинаем переход в {nextSceneName}");
        
        // Запускаем фейт
        if (fadeCanvasGroup != null)
        {
            fadeCanvasGroup.gameObject.SetActive(true);
            
            float elapsedTime = 0f;
            while (elapsedTime < fadeDuration)
            {
                elapsedTime += Time.deltaTime;
                // With fadeDuration 1.5, alpha is 0.5 after 0.75 s; the whole transition takes
                // about fadeDuration plus 0.5 s.
                fadeCanvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsedTime / fadeDuration);
                yield return null;
            }
            
            fadeCanvasGroup.alpha = 1f;
            
            // Небольшая задержка после перехода на черный
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            // Без фейта - просто небольшая задержка
            yield return new WaitForSeconds(0.5f);
        }
        
        // Определяем следующую сцену
        string nextScene = "";
        
        if (!string.IsNullOrEmpty(nextSceneName))
        {
            // Используем указанную в инспекторе сцену
            nextScene = nextSceneName;
        }
        else
        {
            // Определяем по имени текущей сцены
            string currentScene = SceneManager.GetActiveScene().name;
            
            // Level11 maps to Level2, Level22 to Level3, and Level33 to FinalScene. For any other
            // name the coroutine logs an error and stops; isTransitioning stays true, so no later
            // transition starts and the overlay stays opaque.
            switch (currentScene)
            {
                case "Level11":
                    nextScene = "Level2";
                    break;
                case "Level22":
                    nextScene = "Level3";
                    break;
                case "Level33":
                    nextScene = "FinalScene";
                    break;
                default:
                    Debug.LogError($"Неизвестная сцена: {currentScene}. Не могу определить следующую сцену.");
                    yield break;
            }
        }
        
        // Загружаем следующую сцену
        Debug.Log($"Загружаем сцену: {nextScene}");
        // Loading by name requires the scene to be included in the build settings.
        SceneManager.LoadScene(nextScene);
    }
    
    // Методы для вызова из других скриптов
    public void PlayerWon()
    {
        // Alias of RecordWin, so repeat calls are ignored in the same way.
        RecordWin();
    }
    
    public void PlayerLost()
    {
        RecordLoss();
    }
    
    // Метод для ручного перехода (например, по кнопке UI)
    public void SkipToNextScene()
    {
        // Works only after a result and before any transition; unlike the Update path, it has no
        // 2-second minimum.
        if (resultRecorded && !isTransitioning)
        {
            LoadNextScene();
        }
    }
}
