using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Plays comicPages in order with fades, then loads "Level1". While a page transition runs, input
/// and auto-advance are ignored.
/// </summary>
public class ComicManager : MonoBehaviour
{
    [Header("Настройки комикса")]
    public ComicPage[] comicPages; // Страницы комикса
    public float fadeDuration = 1.0f; // Длительность перехода между страницами
    public float autoAdvanceTime = 5.0f; // Время автоматического перехода (0 = отключено)
    
    [Header("UI компоненты")]
    public Image comicImage; // Компонент для отображения изображения комикса
    public CanvasGroup canvasGroup; // Для управления прозрачностью
    
    [Header("Настройки звука")]
    public AudioSource audioSource; // Источник звука для страниц
    public AudioClip pageTurnSound; // Звук переворота страницы
    
    /// <summary>
    /// -1 means no page has been shown yet. The first ShowNextPage therefore skips the fade-out and
    /// turn sound and moves straight to index 0.
    /// </summary>
    private int currentPageIndex = -1; // Текущая страница
    private bool allowInput = true; // Разрешить ввод для перехода
    private bool isTransitioning = false; // Идет ли сейчас переход
    private float timeOnCurrentPage = 0f; // Время на текущей странице
    
    [System.Serializable]
    public class ComicPage
    {
        public Sprite image; // Изображение страницы комикса
        public AudioClip audio; // Аудио для этой страницы
        public float audioDelay = 0.2f; // Задержка запуска аудио
        public float minDisplayTime = 2.0f; // Минимальное время отображения
    }
    
    void Start()
    {PlayerPrefs.DeleteAll();
    Debug.Log("Прогресс сброшен");
        // Инициализация компонентов если не установлены
        if (comicImage == null)
            comicImage = GetComponentInChildren<Image>();
            
        if (canvasGroup == null)
            canvasGroup = GetComponentInChildren<CanvasGroup>();
            
        if (audioSource == null)
            audioSource = GetComponent<AudioSource>();
        
        // Скрываем страницы до первого перехода
        if (canvasGroup != null)
            canvasGroup.alpha = 0f;
            
        // Запускаем показ первой страницы
        StartCoroutine(ShowNextPage());
    }
    
    void Update()
    {
        // Автоматическое переключение по таймеру, если указано
        if (!isTransitioning && allowInput)
        {
            // The timer only advances while input is allowed, so the minDisplayTime wait is not
            // counted toward autoAdvanceTime.
            timeOnCurrentPage += Time.deltaTime;
        
            // Переключение по пробелу, клику или Enter
            if ((Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.Return)) && 
                timeOnCurrentPage > 0.5f) // Минимум 0.5 сек на странице
            {
                // StartCoroutine runs ShowNextPage up to its first yield, so isTransitioning is
                // already true on the next frame and only one advance starts.
                StartCoroutine(ShowNextPage());
            }
        // Автоматическое переключение по таймеру, если указано
            else if (autoAdvanceTime > 0 && timeOnCurrentPage >= autoAdvanceTime)
            {
                // With fadeDuration 1, minDisplayTime 2 and autoAdvanceTime 5, a page
                // auto-advances about 8 s after its fade-in begins.
                StartCoroutine(ShowNextPage());
            }
        }
    }
    
    IEnumerator ShowNextPage()
    {
        isTransitioning = true;
        allowInput = false;
        
        // Плавно скрываем текущую страницу (если не первая)
        if (currentPageIndex >= 0)
        {
            yield return StartCoroutine(FadeOut());
            
            // Проигрываем звук переворота страницы, если есть
            if (pageTurnSound != null && audioSource != null)
            {
                audioSource.PlayOneShot(pageTurnSound);
            }
        }
        
        // Переходим к следующей странице
        currentPageIndex++;
        
        // Если страницы закончились, загружаем уровень
        if (currentPageIndex >= comicPages.Length || comicPages.Length == 0)
        {
            // Reached once the index passes the last page, or at once when the array is empty.
            // isTransitioning stays true here, so input stays blocked until the scene loads.
            yield return StartCoroutine(LoadLevel1());
            yield break;
        }
        
        // Меняем изображение
        ComicPage currentPage = comicPages[currentPageIndex];
        
        // A page without a sprite keeps showing the previous page's image.
        if (comicImage != null && currentPage.image != null)
        {
            comicImage.sprite = currentPage.image;
        }
        
        // Плавно показываем новую страницу
        yield return StartCoroutine(FadeIn());
        
        // Воспроизводим аудио страницы с задержкой
        if (currentPage.audio != null && audioSource != null)
        {
            // Not yielded, so the audio delay runs alongside the minimum display time rather than
            // adding to it.
            StartCoroutine(PlayPageAudio(currentPage.audio, currentPage.audioDelay));
        }
        
        // Сбрасываем таймер
        timeOnCurrentPage = 0f;
        
        // Минимальное время показа
        if (currentPage.minDisplayTime > 0)
        {
            // Input stays blocked for this long after the fade-in finishes.
            yield return new WaitForSeconds(currentPage.minDisplayTime);
        }
        
        allowInput = true;
        isTransitioning = false;
    }
    
    IEnumerator FadeIn()
    {
        // Without a CanvasGroup the fades are skipped and pages switch instantly.
        if (canvasGroup == null) yield break;
        
        float elapsedTime = 0f;
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            // Lerp clamps t to 1 when elapsedTime overshoots, and alpha is forced to 1 after the
            // loop. With fadeDuration 0 the loop never runs.
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsedTime / fadeDuration);
            yield return null;
        }
        canvasGroup.alpha = 1f;
    }
    
    IEnumerator FadeOut()
    {
        if (canvasGroup == null) yield break;
        
        float elapsedTime = 0f;
        // Starting from the current alpha avoids a visible jump.
        float startAlpha = canvasGroup.alpha;
        
        while (elapsedTime < fadeDuration)
        {
            elapsedTime += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(startAlpha, 0f, elapsedTime / fadeDuration);
            yield return null;
        }
        canvasGroup.alpha = 0f;
    }
    
    IEnumerator PlayPageAudio(AudioClip clip, float delay)
    {
        yield return new WaitForSeconds(delay);
        
        if (audioSource != null && clip != null)
        {
            // Stops whatever clip the shared source is playing before switching to this page's
            // clip.
            audioSource.Stop();
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
    
    IEnumerator LoadLevel1()
    {
        // Финальный переход перед загрузкой уровня
        yield return StartCoroutine(FadeOut());
        
        // Небольшая задержка перед загрузкой
        yield return new WaitForSeconds(0.5f);
        
        // The scene must be listed in the build settings for LoadScene by name to find it.
        SceneManager.LoadScene("Level1");
    }
    
    public void SkipComic()
    {
        // Пропуск всего комикса
        if (!isTransitioning)
        {
            // Skips are ignored during a fade or the minDisplayTime wait. Otherwise this stops
            // ShowNextPage and pending page audio so they cannot touch the UI during the skip.
            StopAllCoroutines();
            StartCoroutine(SkipToLevel1());
        }
    }
    
    IEnumerator SkipToLevel1()
    {
        isTransitioning = true;
        
        // Быстрое затухание
        if (canvasGroup != null)
        {
            float elapsedTime = 0f;
            float startAlpha = canvasGroup.alpha;
            
            // Fixed 0.3 s fade, independent of fadeDuration.
            while (elapsedTime < 0.3f)
            {
                elapsedTime += Time.deltaTime;
                canvasGroup.alpha = Mathf.Lerp(startAlpha, 0f, elapsedTime / 0.3f);
                yield return null;
            }
        }
        
        SceneManager.LoadScene("Level1");
    }
}
