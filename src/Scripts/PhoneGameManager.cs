/*
 * Collects pressed digits into a dialled number, shows it and shuffles the buttons' positions
 * after every press. Once as many digits as phoneNumber holds have been dialled, the number is
 * compared whole and the result tracker is told of a win or a loss, once only. Later presses are
 * ignored.
 */
using UnityEngine;

public class PhoneGameManager : MonoBehaviour
{
    [Header("Настройки игры")]
    public string phoneNumber = "103";
    
    [Header("Ссылки")]
    public DigitButton[] digitButtons;
    public TextMesh displayText;
    public LevelResultTracker resultTracker;
    
    private string dialedNumber = "";
    private bool gameEnded = false;

    // Вызывается кнопкой при нажатии
    public void OnDigitPressed(int digit)
    {
        if (gameEnded) return;
        
        dialedNumber += digit.ToString();
        if (displayText != null)
        {
            displayText.text = dialedNumber;
        }
        Debug.Log($"Набрана цифра {digit}. Номер: {dialedNumber}");
        
        ShuffleButtons();
        
        // Набрано столько цифр, сколько в номере - проверяем
        if (dialedNumber.Length >= phoneNumber.Length)
        {
            gameEnded = true;
            
            // There is no early failure: for "103", dialling 1, 0, 4 is judged only after the
            // third digit, and then lost.
            if (dialedNumber == phoneNumber)
            {
                Debug.Log("Номер набран правильно!");
                if (resultTracker != null) resultTracker.PlayerWon();
            }
            else
            {
                Debug.Log($"Неправильный номер! Нужно было: {phoneNumber}");
                if (resultTracker != null) resultTracker.PlayerLost();
            }
        }
    }

    // Кнопки меняются местами случайным образом
    void ShuffleButtons()
    {
        if (digitButtons == null || digitButtons.Length < 2) return;
        
        Vector2[] positions = new Vector2[digitButtons.Length];
        for (int i = 0; i < digitButtons.Length; i++)
        {
            positions[i] = digitButtons[i].transform.position;
        }
        
        // A Fisher–Yates shuffle of the positions. Random.Range with ints excludes its maximum,
        // hence i + 1, and a button may keep its own place.
        for (int i = positions.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            Vector2 temp = positions[i];
            positions[i] = positions[j];
            positions[j] = temp;
        }
        
        for (int i = 0; i < digitButtons.Length; i++)
        {
            digitButtons[i].SetPosition(positions[i]);
        }
    }
}
