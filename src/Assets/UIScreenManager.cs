/*
 * Shows an animated win or lose screen. Start caches each screen's CanvasGroup, adding one if
 * missing, and its text, then hides both screens. A Show call activates the screen and runs a
 * coroutine that fades the CanvasGroup from 0 to 1 over fadeDuration. It then grows the text from
 * half size to maxTextScale over textScaleDuration with an ease-out curve. Start must run before
 * any Show call so that the CanvasGroup is cached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIScreenManager : MonoBehaviour
{
    [Header("Экраны")]
    public GameObject winScreen;
    public GameObject loseScreen;

    [Header("Настройки анимации")]
    public float fadeDuration = 1f;
    public float textScaleDuration = 1.5f;
    public float maxTextScale = 1.5f;

    private CanvasGroup winCanvasGroup;
    private CanvasGroup loseCanvasGroup;
    private TextMeshProUGUI winText;
    private TextMeshProUGUI loseText;

    void Start()
    {
        // Инициализация экранов
        if (winScreen != null)
        {
            winCanvasGroup = winScreen.GetComponent<CanvasGroup>();
            if (winCanvasGroup == null)
            {
                winCanvasGroup = winScreen.AddComponent<CanvasGroup>();
            }
            // Only the first text found here is scaled by the animation.
            winText = winScreen.GetComponentInChildren<TextMeshProUGUI>();
        }

        if (loseScreen != null)
        {
            loseCanvasGroup = loseScreen.GetComponent<CanvasGroup>();
            if (loseCanvasGroup == null)
            {
                loseCanvasGroup = loseScreen.AddComponent<CanvasGroup>();
            }
            loseText = loseScreen.GetComponentInChildren<TextMeshProUGUI>();
        }

        HideAllScreens();
    }

    public void ShowWinScreen()
    {
        if (winScreen != null)
        {
            winScreen.SetActive(true);
            StartCoroutine(AnimateScreen(winCanvasGroup, winText));
        }
    }

    public void ShowLoseScreen()
    {
        if (loseScreen != null)
        {
            loseScreen.SetActive(true);
            StartCoroutine(AnimateScreen(loseCanvasGroup, loseText));
        }
    }

    IEnumerator AnimateScreen(CanvasGroup canvasGroup, TextMeshProUGUI screenText)
    {
        // Начальные значения
        canvasGroup.alpha = 0f;
        
        if (screenText != null)
        {
            // The text starts at half size, which becomes startScale for the growth step below.
            screenText.transform.localScale = Vector3.one * 0.5f;
        }
        
        // Проявление фона
        float elapsed = 0f;
        while (elapsed < fadeDuration)
        {
            // elapsed / fadeDuration runs from 0 toward 1, and the line after the loop sets
            // exactly 1 because the last frame stops short.
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, elapsed / fadeDuration);
            elapsed += Time.deltaTime;
            yield return null;
        }
        canvasGroup.alpha = 1f;

        // Увеличение текста
        if (screenText != null)
        {
            elapsed = 0f;
            Vector3 startScale = screenText.transform.localScale;
            Vector3 targetScale = Vector3.one * maxTextScale;

            while (elapsed < textScaleDuration)
            {
                float t = elapsed / textScaleDuration;
                // Cubic ease-out. At t 0.5 this gives 0.875, so with default settings the scale is
                // 0.5 + 0.875 * 1.0 = 1.375 halfway through the time.
                t = 1f - Mathf.Pow(1f - t, 3f);
                screenText.transform.localScale = Vector3.Lerp(startScale, targetScale, t);
                elapsed += Time.deltaTime;
                yield return null;
            }
            // Snaps to the exact target, since the loop exits before t reaches 1.
            screenText.transform.localScale = targetScale;
        }
    }

    /// <summary>
    /// Keeps both screens inactive and transparent until a Show call.
    /// </summary>
    void HideAllScreens()
    {
        if (winScreen != null)
        {
            winScreen.SetActive(false);
            if (winCanvasGroup != null)
            {
                winCanvasGroup.alpha = 0f;
            }
        }
        
        if (loseScreen != null)
        {
            loseScreen.SetActive(false);
            if (loseCanvasGroup != null)
            {
                loseCanvasGroup.alpha = 0f;
            }
        }
    }
}
