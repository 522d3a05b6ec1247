/*
 * Alternative end screen that counts results from PlayerPrefs keys formed as the scene name plus
 * "_result", not from GameResultManager's counters. Half a second after Start, SetupEnding tallies
 * the three levels, picks the ending by loss count, sets the sprite and plays the sound straight
 * away without a fade. After that, Space or a click exits; Escape exits at any time.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleFinalScene : MonoBehaviour
{
    [Header("Финальные спрайты")]
    public Sprite goodEndingSprite;
    public Sprite badEndingSprite;
    
    [Header("Финальные звуки")]
    public AudioClip goodEndingSound;
    public AudioClip badEndingSound;
    
    [Header("UI элементы")]
    public Image backgroundImage;
    public AudioSource audioSource;
    
    
    /// <summary>
    /// Stays false until SetupEnding finishes; Escape does not check it.
    /// </summary>
    private bool canExit;
    
    void Start()
    {
        Debug.Log("Финальная сцена загружена");
        
        // Запускаем определение концовки
        Invoke("SetupEnding", 0.5f);
    }
    
    void SetupEnding()
    {
        // Проверяем результаты из PlayerPrefs (если они сохранялись)
        int wins = 0;
        int losses = 0;
        
        // Считаем результаты из всех трех сцен
        string[] scenes = { "Level11", "Level22", "Level33" };
        
        foreach (string scene in scenes)
        {
            // Проверяем, был ли результат записан в PlayerPrefs
            int result = PlayerPrefs.GetInt(scene + "_result", -1);
            
            if (result == 1) // 1 = победа
            {
                wins++;
                Debug.Log($"{scene}: Победа");
            }
            else if (result == 0) // 0 = поражение
            {
                losses++;
                Debug.Log($"{scene}: Поражение");
            }
            else
            {
                Debug.Log($"{scene}: Результат не найден");
            }
        }
        
        Debug.Log($"Итог: {wins} побед, {losses} поражений");
        
        // Определяем концовку
        bool isGoodEnding = losses < 2;
        
        // Устанавливаем финальный спрайт
        if (backgroundImage != null)
        {
            if (isGoodEnding && goodEndingSprite != null)
            {
                backgroundImage.sprite = goodEndingSprite;
                Debug.Log("Показан хороший финал");
            }
            else if (!isGoodEnding && badEndingSprite != null)
            {
                backgroundImage.sprite = badEndingSprite;
                Debug.Log("Показан плохой финал");
            }
        }
        
        // Воспроизводим звук
        if (audioSource != null)
        {
            // If the chosen clip is unassigned, nothing plays, and exit is still enabled below.
            AudioClip clip = isGoodEnding ? goodEndingSound : badEndingSound;
            if (clip != null)
            {
                audioSource.clip = clip;
                audioSource.Play();
                Debug.Log("Воспроизводим финальный звук");
            }
        }
        
        // Разрешаем выход
        canExit = true;
        
        Debug.Log("Нажмите ПРОБЕЛ или ЛКМ для выхода из игры");
    }
    
    void Update()
    {
        // Выход по пробелу или клику
        if (canExit)
        {
            if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
            {
                ExitGame();
            }
        }
        
        // Быстрый выход по Escape
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ExitGame();
        }
    }
    
    /// <summary>
    /// Quits at once, with no fade-out and no delay.
    /// </summary>
    void ExitGame()
    {
        Debug.Log("Выход из игры");
        
        // ВЫХОД ИЗ ИГРЫ
        Application.Quit();
    }
}
