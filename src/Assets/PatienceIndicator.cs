/*
 * Tracks lives as heart images. Each LoseHeart hides the last visible one, and HasLives tells
 * whether any remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatienceIndicator : MonoBehaviour
{
    public Image[] heartImages = new Image[3]; // Сердечки Image
    private int heartsRemaining = 3;

    void Start()
    {
        // The count comes from the array length here, so the initial 3 applies only before Start
        // runs.
        heartsRemaining = heartImages.Length;
        UpdateHearts();
    }

    // Метод для потери жизни
    public void LoseHeart()
    {
        if (heartsRemaining > 0)
        {
            heartsRemaining--;
            UpdateHearts();
        }
    }

    // Обновление видимости сердечек
    void UpdateHearts()
    {
        for (int i = 0; i < heartImages.Length; i++)
        {
            heartImages[i].gameObject.SetActive(i < heartsRemaining);
        }
    }

    // Проверка наличия жизней
    public bool HasLives()
    {
        return heartsRemaining > 0;
    }
}
