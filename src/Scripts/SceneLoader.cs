/*
 * Loads a scene by name, first fading a full-screen Image to opaque if one is set. Both LoadScene
 * overloads start the same coroutine. isLoading is never reset here, so this instance ignores any
 * later request.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class SceneLoader : MonoBehaviour
{
    [Header("Настройки")]
    public string sceneToLoad = "Level1";
    public float fadeDuration = 1f;
    
    [Header("UI Components (опционально)")]
    public Image fadeImage; // Оставить null если не нужен эффект затемнения
    
    private bool isLoading = false;

    // Метод для вызова из кнопок UI или триггеров
    public void LoadScene(string sceneName)
    {
        // This overload accepts an empty name; only the parameterless one checks for it.
        if (!isLoading)
        {
            sceneToLoad = sceneName;
            StartCoroutine(LoadSceneCoroutine());
        }
    }

    // Перегрузка для загрузки сцены из Inspector
    public void LoadScene()
    {
        if (!isLoading && !string.IsNullOrEmpty(sceneToLoad))
        {
            StartCoroutine(LoadSceneCoroutine());
        }
    }

    private IEnumerator LoadSceneCoroutine()
    {
        isLoading = true;
        
        // Если есть эффект затемнения
        if (fadeImage != null)
        {
            fadeImage.gameObject.SetActive(true);
            Color color = fadeImage.color;
            color.a = 0f;
            fadeImage.color = color;
            
            float elapsedTime = 0f;
            while (elapsedTime < fadeDuration)
            {
                elapsedTime += Time.deltaTime;
                // With fadeDuration 1 at 60 frames per second, the alpha rises by about 0.017 per
                // frame. A fadeDuration of 0 skips the loop and loads at once.
                color.a = Mathf.Clamp01(elapsedTime / fadeDuration);
                fadeImage.color = color;
                yield return null;
            }
        }
        
        // Загружаем сцену
        SceneManager.LoadScene(sceneToLoad);
    }
}
