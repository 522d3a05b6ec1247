/*
 * Holds one scene-wide instance that passes dialogue show, hide, text and skip requests on to its
 * DialogueUI. Each request does nothing when no DialogueUI is assigned.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    public static UIManager Instance { get; private set; }
    
    [Header("Компоненты")]
    public DialogueUI dialogueUI;
    
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            // A second UIManager destroys its whole GameObject. The first one stays Instance until
            // it is destroyed, when OnDestroy clears it.
            Destroy(gameObject);
        }
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    // Показать/скрыть UI диалога
    public void ShowDialogueUI(bool show)
    {
        if (dialogueUI != null)
        {
            if (show)
                dialogueUI.ShowDialoguePanel();
            else
                dialogueUI.HideDialoguePanel();
        }
    }

    // Обновить текст диалога
    public void UpdateDialogueText(string text)
    {
        if (dialogueUI != null)
        {
            dialogueUI.DisplayText(text);
        }
    }

    // Пропустить анимацию печатания
    public void SkipCurrentDialogue()
    {
        if (dialogueUI != null)
        {
            dialogueUI.SkipTyping();
        }
    }
}
