/*
 * Steps through a DialogueData one line per Space, Return or left click while a dialogue is
 * active, showing each line through UIManager.Instance. A press while the text is still typing
 * completes the text instead of advancing. StartDialogue resets to the first line and shows the
 * UI. The press after the last line hides the UI and calls the zone's OnDialogueCompleted when a
 * zone was given.
 */
using UnityEngine;

public class DialogueManager : MonoBehaviour
{
    private DialogueData currentDialogue;
    private InteractableZone currentZone;
    private int currentLineIndex = 0;
    private bool isDialogueActive = false;

    void Update()
    {
        if (!isDialogueActive) return;

        // Переход по пробелу, Enter или клику
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.Return) || Input.GetMouseButtonDown(0))
        {
            DialogueUI dialogueUI = UIManager.Instance.dialogueUI;
            
            // Если текст ещё печатается - показываем его целиком
            if (dialogueUI != null && dialogueUI.IsTyping())
            {
                UIManager.Instance.SkipCurrentDialogue();
            }
            else
            {
                ShowNextLine();
            }
        }
    }

    public void StartDialogue(DialogueData dialogue, InteractableZone zone)
    {
        currentDialogue = dialogue;
        currentZone = zone;
        currentLineIndex = 0;
        isDialogueActive = true;
        
        Debug.Log($"Диалог начат: {dialogue.lines.Count} реплик");
        
        UIManager.Instance.ShowDialogueUI(true);
        // An empty line list makes this first lookup of index 0 throw.
        ShowCurrentLine();
    }

    void ShowNextLine()
    {
        currentLineIndex++;
        
        if (currentLineIndex < currentDialogue.lines.Count)
        {
            ShowCurrentLine();
        }
        else
        {
            EndDialogue();
        }
    }

    void ShowCurrentLine()
    {
        DialogueData.DialogueLine line = currentDialogue.lines[currentLineIndex];
        
        if (UIManager.Instance.dialogueUI != null)
        {
            UIManager.Instance.dialogueUI.SetSpeakerInfo(line.portrait, line.speakerName);
        }
        UIManager.Instance.UpdateDialogueText(line.text);
    }

    void EndDialogue()
    {
        isDialogueActive = false;
        Debug.Log("Диалог завершен");
        
        UIManager.Instance.ShowDialogueUI(false);
        
        // Зона сама разблокирует игрока и выполнит завершение
        if (currentZone != null)
        {
            currentZone.OnDialogueCompleted();
        }
    }
}
