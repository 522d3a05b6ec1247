/*
 * Shows dialogue in a panel that fades in and out through a CanvasGroup and prints each line one
 * character at a time. ShowDialoguePanel and HideDialoguePanel run the fade coroutines,
 * DisplayText restarts the typing for every new line, and SkipTyping shows the whole line at once.
 * Start has to run first: it hides the panel and makes sure the CanvasGroup that the fades write
 * to exists.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class DialogueUI : MonoBehaviour
{
    [Header("UI Components")]
    public GameObject dialoguePanel;
    public Text dialogueText;
    public Text speakerNameText;
    public Image speakerPortrait;
    public CanvasGroup canvasGroup;
    
    [Header("Настройки")]
    public float typewriterSpeed = 0.05f;
    public float panelFadeSpeed = 2f;
    
    private Coroutine typingCoroutine;
    private bool isPanelVisible = false;
    private bool isTyping = false;
    private string currentText = "";

    void Start()
    {
        // Скрываем панель при старте
        if (dialoguePanel != null)
        {
            dialoguePanel.SetActive(false);
            // The inspector value is replaced by the panel's own CanvasGroup, which is added if
            // missing, so the fades always act on the panel.
            canvasGroup = dialoguePanel.GetComponent<CanvasGroup>();
            if (canvasGroup == null)
            {
                canvasGroup = dialoguePanel.AddComponent<CanvasGroup>();
            }
            canvasGroup.alpha = 0f;
        }
    }

    // Показать панель
    public void ShowDialoguePanel()
    {
        if (dialoguePanel != null)
        {
            // StopAllCoroutines stops every coroutine on this component, so a pending
            // FadePanelAndDisable cannot deactivate the panel after it has been shown again.
            StopAllCoroutines(); // Прерываем незавершённое скрытие панели
            dialoguePanel.SetActive(true);
            isPanelVisible = true;
            StartCoroutine(FadePanel(0f, 1f));
        }
    }

    // Скрыть панель
    public void HideDialoguePanel()
    {
        if (dialoguePanel != null)
        {
            isPanelVisible = false;
            // The flag drops at once, but the panel stays active until the fade finishes.
            StartCoroutine(FadePanelAndDisable(1f, 0f));
        }
    }

    // Установить информацию о говорящем
    public void SetSpeakerInfo(Sprite portrait, string name)
    {
        if (speakerPortrait != null && portrait != null)
        {
            speakerPortrait.sprite = portrait;
        }
        
        if (speakerNameText != null)
        {
            speakerNameText.text = name;
        }
    }

    // Отобразить текст
    public void DisplayText(string text)
    {
        // The full line is kept so SkipTyping can show it straight away.
        currentText = text;
        if (typingCoroutine != null)
        {
            StopCoroutine(typingCoroutine);
        }
        typingCoroutine = StartCoroutine(TypeText(text));
    }

    // Пропустить анимацию печатания
    public void SkipTyping()
    {
        if (isTyping && typingCoroutine != null)
        {
            StopCoroutine(typingCoroutine);
            isTyping = false;
            dialogueText.text = currentText;
        }
    }

    // Корутина для анимации печатания текста
    private IEnumerator TypeText(string text)
    {
        isTyping = true;
        dialogueText.text = "";
        
        foreach (char letter in text.ToCharArray())
        {
            dialogueText.text += letter;
            // With typewriterSpeed 0.05, a 40-character line takes about 2 seconds.
            yield return new WaitForSeconds(typewriterSpeed);
        }
        
        isTyping = false;
    }

    // Корутина для плавного появления/исчезновения панели
    private IEnumerator FadePanel(float startAlpha, float targetAlpha)
    {
        float elapsedTime = 0f;
        
        // panelFadeSpeed is a duration in seconds, not a rate: at 2, a fade lasts 2 seconds.
        // Afterwards the exact target alpha is set.
        while (elapsedTime < panelFadeSpeed)
        {
            elapsedTime += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, elapsedTime / panelFadeSpeed);
            yield return null;
        }
        
        canvasGroup.alpha = targetAlpha;
    }

    // Корутина для плавного исчезновения с отключением панели
    private IEnumerator FadePanelAndDisable(float startAlpha, float targetAlpha)
    {
        yield return StartCoroutine(FadePanel(startAlpha, targetAlpha));
        dialoguePanel.SetActive(false);
    }

    // Проверить, идет ли печатание текста
    public bool IsTyping()
    {
        return isTyping;
    }

    // Проверить, видна ли панель
    public bool IsPanelVisible()
    {
        return isPanelVisible;
    }
}
