/*
 * A clickable UI answer that drops from the top of its parent at a random speed and destroys
 * itself below a cutoff. Initialize supplies its text, voice clip and correctness. A click reports
 * the answer and its correctness to GirlDialogueManager.Instance, and StopFalling freezes it and
 * disables its button.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FallingAnswer : MonoBehaviour
{
    [Header("Components")]
    public Button button;
    public TextMeshProUGUI textDisplay;
    
    [Header("Настройки")]
    public float minSpeed = 100f;
    public float maxSpeed = 300f;
    
    [HideInInspector] public string answerText;
    [HideInInspector] public AudioClip answerVoice;
    [HideInInspector] public bool isCorrect;
    [HideInInspector] public QuestionData questionData;
    
    private RectTransform rectTransform;
    private float fallSpeed;
    private bool isFalling = true;
    private float destroyY = -600f;
    
    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        
        button.onClick.AddListener(OnClick);
        fallSpeed = Random.Range(minSpeed, maxSpeed);
        
        // Overrides any spawn position: x is random in -800 to 800 and y starts at 500, both in
        // anchored UI units.
        float randomX = Random.Range(-800f, 800f);
        rectTransform.anchoredPosition = new Vector2(randomX, 500f);
    }
    
    void Update()
    {
        if (isFalling && rectTransform != null)
        {
            rectTransform.anchoredPosition -= new Vector2(0f, fallSpeed * Time.deltaTime);
            
            // From y 500 down to destroyY -600 is 1100 units, which takes 11 s at minSpeed 100 and
            // about 3.7 s at maxSpeed 300.
            if (rectTransform.anchoredPosition.y < destroyY)
            {
                Destroy(gameObject);
            }
        }
    }
    
    public void Initialize(GirlDialogueManager.AnswerInfo answerInfo, QuestionData question)
    {
        answerText = answerInfo.text;
        answerVoice = answerInfo.voiceClip;
        isCorrect = answerInfo.isCorrect;
        questionData = question;
        
        textDisplay.text = answerText;
    }
    
    /// <summary>
    /// The cutoff check sits inside the isFalling branch, so nothing in this class destroys a
    /// stopped answer.
    /// </summary>
    public void StopFalling()
    {
        isFalling = false;
        button.interactable = false;
    }
    
    void OnClick()
    {
        GirlDialogueManager.Instance.OnAnswerSelected(this, isCorrect);
    }
}
