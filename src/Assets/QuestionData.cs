/*
 * Asset for one question: its text, the correct answer, the wrong answers and the reaction and
 * answer sounds.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewQuestion", menuName = "Game/Question Data")]
public class QuestionData : ScriptableObject
{
    [TextArea(2, 5)]
    public string questionText;
    
    public string correctAnswer;
    
    [Header("Звуки реакции")]
    public AudioClip correctReactionSound;
    public AudioClip wrongReactionSound;
    
    public List<string> wrongAnswers = new List<string>();

    [Header("Звуки ответов (8 штук)")]
    [Tooltip("0 - правильный ответ, 1-7 - неправильные")]
    public List<AudioClip> answerVoices = new List<AudioClip>();
}
