/*
 * Moves on from the three mini-game scenes ten seconds after Start, whatever the result. Start
 * schedules LoadNextScene only when the active scene is Level11, Level22 or Level33. LoadNextScene
 * repeats the same name mapping when it fires and loads the result.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SimpleTimer : MonoBehaviour
{
    void Start()
    {
        // В зависимости от сцены загружаем следующую
        string currentScene = SceneManager.GetActiveScene().name;
        string nextScene = "";
        
        if (currentScene == "Level11")
        {
            nextScene = "Level2";
        }
        else if (currentScene == "Level22")
        {
            nextScene = "Level3";
        }
        else if (currentScene == "Level33")
        {
            nextScene = "FinalScene";
        }
        
        // Только если есть следующая сцена
        if (!string.IsNullOrEmpty(nextScene))
        {
            // The mapping matches LevelResultTracker's fallback, so if both run in a scene,
            // whichever fires first loads that same next scene.
            Invoke("LoadNextScene", 10f);
        }
    }
    
    void LoadNextScene()
    {
        string currentScene = SceneManager.GetActiveScene().name;
        string nextScene = "";
        
        if (currentScene == "Level11")
        {
            nextScene = "Level2";
        }
        else if (currentScene == "Level22")
        {
            nextScene = "Level3";
        }
        else if (currentScene == "Level33")
        {
            nextScene = "FinalScene";
        }
        
        SceneManager.LoadScene(nextScene);
    }
}
