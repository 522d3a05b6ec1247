/*
 * Runs a quiz round. Each question's text is shown while answers keep spawning as falling objects
 * at spawnInterval, each one picked at random from the correct answer and the wrong ones. A
 * FallingAnswer reports a pick through OnAnswerSelected, which stops spawning and freezes every
 * falling answer. A coroutine then plays the answer's voice and the reaction; a wrong pick also
 * costs a heart and triggers anger. After a pause it loads the next question or ends the round,
 * and a win needs enough correct answers and at least one heart left. The isAnswerSelected flag,
 * shared by the spawn loop and the selection handler, makes only the first pick per question
 * count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class GirlDialogueManager : MonoBehaviour
{
    /// <summary>
    /// Awake sets this to the first instance; any later copy destroys its own GameObject, so
    /// Instance keeps pointing at the first.
    /// </summary>
    public static GirlDialogueManager Instance { get; private set; }

    [Header("Вопросы")]
    public List<QuestionData> questions = new List<QuestionData>();
    
    [Header("Настройки игры")]
    public int totalQuestions = 5;
    public int correctAnswersNeeded = 2; // Количество правильных ответов для успешного прохождения
    public float spawnInterval = 1f; // Интервал между появлениями ответов
    
    [Header("Настройки ответов")]
    public GameObject fallingAnswerPrefab;
    public Transform answersParent; // Родительский объект для ответов
    
    [Header("Ссылки")]
    public TextMeshProUGUI questionText;
    public PatienceIndicator patienceIndicator;
    public Animator girlAnimator;
    public UIScreenManager uiScreenManager;
    public LevelResultTracker resultTracker;

    /// <summary>
    /// Index into questions, advanced only when an answer's whole sequence has finished.
    /// </summary>
    private int currentQuestionIndex = 0;
    private int correctAnswersCount = 0;
    private int wrongAnswersCount = 0;
    /// <summary>
    /// True from the first pick until the next LoadQuestion resets it.
    /// </summary>
    private bool isAnswerSelected = false;
    private QuestionData currentQuestion;
    /// <summary>
    /// Answer objects spawned for the current question, destroyed and cleared on each LoadQuestion.
    /// </summary>
    private List<GameObject> activeAnswers = new List<GameObject>();
    private Coroutine spawnCoroutine;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        StartGame();
    }

    void StartGame()
    {
        correctAnswersCount = 0;
        wrongAnswersCount = 0;
        currentQuestionIndex = 0;
        
        // With an empty list nothing loads and no answers ever spawn.
        if (questions.Count > 0)
        {
            LoadQuestion(questions[currentQuestionIndex]);
        }
    }

    void LoadQuestion(QuestionData question)
    {
        currentQuestion = question;
        
        // Показываем текст вопроса
        questionText.text = question.questionText;

        // Must be reset before the spawn loop starts, or its while condition would already be
        // false and nothing would fall.
        isAnswerSelected = false;
        // Removes the previous question's answers, which were left frozen by StopFalling.
        ClearAllAnswers();
        
        // Запускаем постоянное падение ответов
        if (spawnCoroutine != null)
        {
            // Stopping the old loop keeps two spawners from running at once.
            StopCoroutine(spawnCoroutine);
        }
        spawnCoroutine = StartCoroutine(SpawnAnswersContinuously(question));
    }

    IEnumerator SpawnAnswersContinuously(QuestionData question)
    {
        while (!isAnswerSelected)
        {
            // Spawns before waiting, so the first answer appears at once.
            AnswerInfo randomAnswer = GetRandomAnswer(question);
            SpawnFallingAnswer(randomAnswer, question);
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    /// <summary>
    /// Rebuilds the list on every call, and each entry is equally likely. With three wrong answers,
    /// each of the four has a 1-in-4 chance per spawn, so the correct one can repeat or be absent
    /// for several spawns.
    /// </summary>
    AnswerInfo GetRandomAnswer(QuestionData question)
    {
        // Собираем правильный и все неправильные ответы
        List<AnswerInfo> allAnswers = new List<AnswerInfo>();
        
        // Добавляем правильный ответ
        allAnswers.Add(new AnswerInfo 
        { 
            text = question.correctAnswer, 
            isCorrect = true,
            voiceClip = question.answerVoices.Count > 0 ? question.answerVoices[0] : null
        });
        
        // Добавляем все неправильные ответы
        for (int i = 0; i < question.wrongAnswers.Count; i++)
        {
            // Voice i+1 goes with wrong answer i. With 3 voices and 5 wrong answers, wrong answers
            // 2 to 4 get a null voice.
            AudioClip voice = question.answerVoices.Count > i + 1 ? question.answerVoices[i + 1] : null;
            allAnswers.Add(new AnswerInfo 
            { 
                text = question.wrongAnswers[i], 
                isCorrect = false,
                voiceClip = voice
            });
        }
        
        // Возвращаем случайный ответ
        int randomIndex = Random.Range(0, allAnswers.Count);
        return allAnswers[randomIndex];
    }

    void SpawnFallingAnswer(AnswerInfo answerInfo, QuestionData question)
    {
        GameObject answerObj = Instantiate(fallingAnswerPrefab, answersParent);
        // The prefab must carry a FallingAnswer component.
        FallingAnswer falling = answerObj.GetComponent<FallingAnswer>();
        falling.Initialize(answerInfo, question);
        activeAnswers.Add(answerObj);
    }

    public void OnAnswerSelected(FallingAnswer selectedAnswer, bool isCorrect)
    {
        // Later picks are ignored until the next question loads.
        if (isAnswerSelected) return;
        
        isAnswerSelected = true;
        
        // Останавливаем спавн новых ответов
        if (spawnCoroutine != null)
        {
            StopCoroutine(spawnCoroutine);
        }
        
        // Останавливаем все падающие ответы
        FallingAnswer[] allAnswers = FindObjectsByType<FallingAnswer>(FindObjectsSortMode.None);
        foreach (var answer in allAnswers)
        {
            answer.StopFalling();
        }
        
        StartCoroutine(ProcessAnswerSequence(selectedAnswer, isCorrect));
    }

    IEnumerator ProcessAnswerSequence(FallingAnswer selectedAnswer, bool isCorrect)
    {
        // 1. Проигрываем озвучку ответа
        if (selectedAnswer.answerVoice != null)
        {
            AudioManager.Instance.PlayAnswerVoice(selectedAnswer.answerVoice);
            // Waits for the clip's length in seconds, so the reaction follows the spoken answer.
            yield return new WaitForSeconds(selectedAnswer.answerVoice.length);
        }
        else
        {
            yield return new WaitForSeconds(1f);
        }

        // 2. Реакция девушки
        if (isCorrect)
        {
            if (currentQuestion.correctReactionSound != null)
            {
                AudioManager.Instance.PlaySFX(currentQuestion.correctReactionSound);
            }
            correctAnswersCount++;
        }
        else
        {
            if (currentQuestion.wrongReactionSound != null)
            {
                AudioManager.Instance.PlaySFX(currentQuestion.wrongReactionSound);
            }
            wrongAnswersCount++;
            
            // Уменьшаем количество жизней
            if (patienceIndicator != null && patienceIndicator.HasLives())
            {
                patienceIndicator.LoseHeart();
            }
            
            // Анимация злости
            if (girlAnimator != null)
            {
                girlAnimator.SetTrigger("Angry");
            }
        }

        // The pause lets the reaction play out before the next question replaces the answers.
        yield return new WaitForSeconds(2f);

        // Возвращаем девушку в нормальное состояние
        if (girlAnimator != null && !isCorrect)
        {
            // Only a wrong pick set Angry, so Idle is sent only to undo it.
            girlAnimator.SetTrigger("Idle");
        }

        // 3. Переходим к следующему вопросу
        currentQuestionIndex++;
        // Both limits apply. With totalQuestions 5 and 3 questions the round ends after the third;
        // with 8 questions it ends after the fifth.
        if (currentQuestionIndex < totalQuestions && currentQuestionIndex < questions.Count)
        {
            LoadQuestion(questions[currentQuestionIndex]);
        }
        else
        {
            EndGame();
        }
    }

    void EndGame()
    {
        // Проверяем условия победы
        if (correctAnswersCount >= correctAnswersNeeded && patienceIndicator.HasLives())
        {
            if (resultTracker != null) resultTracker.PlayerWon();
            if (uiScreenManager != null)
            {
                uiScreenManager.ShowWinScreen();
            }
            else
            {
                Debug.Log("Победа! (UIScreenManager не подключен)");
            }
        }
        else
        {
            if (resultTracker != null) resultTracker.PlayerLost();
            if (uiScreenManager != null)
            {
                uiScreenManager.ShowLoseScreen();
            }
            else
            {
                Debug.Log("Поражение! (UIScreenManager не подключен)");
            }
        }
        
        Debug.Log($"Игра окончена. Правильных: {correctAnswersCount}/{correctAnswersNeeded}, Осталось жизней: {(patienceIndicator.HasLives() ? "Да" : "Нет")}");
    }

    void ClearAllAnswers()
    {
        foreach (GameObject answer in activeAnswers)
        {
            // Skips entries already destroyed, which Unity reports as null.
            if (answer != null)
            {
                Destroy(answer);
            }
        }
        activeAnswers.Clear();
    }

    // Структура для хранения информации об ответе
    public struct AnswerInfo
    {
        public string text;
        public bool isCorrect;
        public AudioClip voiceClip;
    }
}
