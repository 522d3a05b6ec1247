/*
 * Holds a dialogue as an asset: an ordered list of lines, each with a speaker name, a portrait
 * sprite and the line's text.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewDialogue", menuName = "Game/Dialogue Data")]
public class DialogueData : ScriptableObject
{
    [System.Serializable]
    public class DialogueLine
    {
        public string speakerName;
        public Sprite portrait;
        
        [TextArea(2, 5)]
        public string text;
    }

    [Header("Реплики по порядку")]
    public List<DialogueLine> lines = new List<DialogueLine>();
}
