/*
 * Sends keyboard letters to whichever cloud CloudGameManager reports as active while the round is
 * running. Each frame it lowercases every typed character and passes those in the Cyrillic, Latin
 * and space set to the cloud's TryTypeLetter. It then spawns a correct or wrong effect at the
 * cloud depending on the result.
 */
using UnityEngine;
using System.Collections.Generic;

public class TextInputHandler : MonoBehaviour
{
    [Header("Ссылки")]
    public CloudGameManager gameManager;
    public ParticleEffectManager particleEffectManager;
    
    [Header("Настройки")]
    public float inputCooldown = 0.1f;
    
    private HashSet<char> validLetters = new HashSet<char>();
    private float lastInputTime;
    private bool isInitialized = false;
    
    void Start()
    {
        InitializeValidLetters();
        isInitialized = true;
    }
    
    void Update()
    {
        if (!isInitialized) return;
        if (gameManager == null || !gameManager.IsGameActive()) return;
        // After an accepted letter, whole frames are skipped for inputCooldown seconds.
        // Input.inputString holds only the current frame's characters, so anything typed in that
        // window is dropped; with 0.1, a second key within 0.1 s is lost.
        if (Time.time - lastInputTime < inputCooldown) return;
        
        CloudController activeCloud = gameManager.GetActiveCloud();
        if (activeCloud == null) return;
        
        ProcessKeyboardInput(activeCloud);
    }
    
    void InitializeValidLetters()
    {
        // Русские буквы
        string russian = "абвгдеёжзийклмнопрстуфхцчшщъыьэюя";
        foreach (char c in russian)
        {
            validLetters.Add(c);
        }
        
        // Английские буквы
        for (char c = 'a'; c <= 'z'; c++)
        {
            validLetters.Add(c);
        }
        
        // Добавляем пробел
        validLetters.Add(' ');
    }
    
    void ProcessKeyboardInput(CloudController cloud)
    {
        string input = Input.inputString;
        
        if (string.IsNullOrEmpty(input))
            return;
            
        // Every character from one frame is handled, even several, because the cooldown is checked
        // only once per frame in Update.
        foreach (char c in input)
        {
            if (char.IsControl(c))
                continue;
                
            // Uppercase Cyrillic and Latin letters lowercase into the set; digits and punctuation
            // fail the check below and are skipped without any effect.
            char lowerChar = char.ToLower(c);
            
            if (validLetters.Contains(lowerChar))
            {
                bool isCorrect = cloud.TryTypeLetter(lowerChar);
                if (particleEffectManager != null && isCorrect) particleEffectManager.SpawnCorrectLetterEffect(cloud.transform.position);
                if (particleEffectManager != null && !isCorrect) particleEffectManager.SpawnWrongLetterEffect(cloud.transform.position);
                lastInputTime = Time.time;
            }
        }
    }
}
