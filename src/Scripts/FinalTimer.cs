using UnityEngine;

public class FinalTimer : MonoBehaviour
{
    /// <summary>
    /// Quits 10 s after the scene starts, with no fade and no input check.
    /// </summary>
    void Start()
    {
        // Автоматически выходим через 10 секунд
        Invoke("ExitGame", 10f);
    }
    
    void ExitGame()
    {
        // ВЫХОД ИЗ ИГРЫ
        Application.Quit();
    }
}
