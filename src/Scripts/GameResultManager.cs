/*
 * Keeps win and loss counters in static fields, so they survive scene loads for as long as the
 * process runs. AddWin and AddLoss increment a counter, raise OnResultsUpdated with the arguments
 * in the order (losses, wins), and write both counts to PlayerPrefs. LoadProgress restores the
 * counts from PlayerPrefs. FinalSceneManager reads the counters through GetResults,
 * ShouldShowBadEnding and GetResultDescription to build the ending.
 */
using UnityEngine;

public static class GameResultManager
{
    /// <summary>
    /// These change only through the methods below; LoadProgress overwrites both from PlayerPrefs.
    /// </summary>
    private static int gameOverCount = 0;
    private static int gameWinCount = 0;
    
    // Имена сцен с мини-играми (сцены, которые считаются)
    private static string[] resultScenes = { "Level11", "Level22", "Level33" };
    
    // Событие для обновления UI
    public static System.Action<int, int> OnResultsUpdated;
    
    // Сброс результатов (при новой игре)
    public static void ResetResults()
    {
        // Clears only the in-memory counts; PlayerPrefs still hold the saved values, so a later
        // LoadProgress brings them back.
        gameOverCount = 0;
        gameWinCount = 0;
        Debug.Log("Результаты сброшены");
        
        // Оповещаем всех слушателей
        OnResultsUpdated?.Invoke(gameOverCount, gameWinCount);
    }
    
    // Добавить победу
    public static void AddWin()
    {
        // Listeners get losses first and wins second, the same order GetResults uses.
        gameWinCount++;
        Debug.Log($"Добавлена победа. Всего побед: {gameWinCount}, поражений: {gameOverCount}");
        
        // Оповещаем всех слушателей
        OnResultsUpdated?.Invoke(gameOverCount, gameWinCount);
        
        // Сохраняем прогресс
        SaveProgress();
    }
    
    // Добавить поражение
    public static void AddLoss()
    {
        gameOverCount++;
        Debug.Log($"Добавлено поражение. Всего побед: {gameWinCount}, поражений: {gameOverCount}");
        
        // Оповещаем всех слушателей
        OnResultsUpdated?.Invoke(gameOverCount, gameWinCount);
        
        // Сохраняем прогресс
        SaveProgress();
    }
    
    // Получить текущие результаты
    public static void GetResults(out int losses, out int wins)
    {
        losses = gameOverCount;
        wins = gameWinCount;
    }
    
    // Проверить, нужен ли плохой финал
    public static bool ShouldShowBadEnding()
    {
        // For example, 2 wins and 1 loss gives false; 1 win and 2 losses gives true.
        return gameOverCount >= 2;
    }
    
    // Проверить, является ли сцена мини-игрой
    public static bool IsResultScene(string sceneName)
    {
        // The comparison is exact and case-sensitive against the three names; null or any other
        // name returns false.
        foreach (string sceneNameInList in resultScenes)
        {
            if (sceneName == sceneNameInList)
                return true;
        }
        return false;
    }
    
    // Сохранить/загрузить прогресс
    private static void SaveProgress()
    {
        // LoadProgress reads these same two keys; Save writes them out after every recorded
        // result.
        PlayerPrefs.SetInt("GameWinCount", gameWinCount);
        PlayerPrefs.SetInt("GameOverCount", gameOverCount);
        PlayerPrefs.Save();
        Debug.Log($"Прогресс сохранен: {gameWinCount} побед, {gameOverCount} поражений");
    }
    
    public static void LoadProgress()
    {
        // A missing key yields the default 0.
        gameWinCount = PlayerPrefs.GetInt("GameWinCount", 0);
        gameOverCount = PlayerPrefs.GetInt("GameOverCount", 0);
        Debug.Log($"Прогресс загружен: {gameWinCount} побед, {gameOverCount} поражений");
        
        // Оповещаем всех слушателей
        OnResultsUpdated?.Invoke(gameOverCount, gameWinCount);
    }
    
    public static string GetResultDescription()
    {
        // The branches are checked in order and the first match wins, so 3 wins matches regardless
        // of losses. Combinations not listed, such as 2 wins and 0 losses, fall through to the
        // generic count string.
        if (gameWinCount == 3)
        {
            return "ИДЕАЛЬНО! Все три уровня пройдены успешно!";
        }
        else if (gameWinCount == 2 && gameOverCount == 1)
        {
            return "ХОРОШО! Два успеха и одна неудача.";
        }
        else if (gameWinCount == 1 && gameOverCount == 2)
        {
            return "НЕПЛОХО! Один успех и две неудачи.";
        }
        else if (gameOverCount == 3)
        {
            return "ВСЕ ПЛОХО! Все три уровня провалены.";
        }
        else
        {
            return $"Результат: {gameWinCount} побед, {gameOverCount} поражений";
        }
    }
}
