using UnityEngine;

/// <summary>
/// Clickable digit key of the phone game that sends its digit to the PhoneGameManager found on the
/// object tagged "GameManager".
/// </summary>
public class DigitButton : MonoBehaviour
{
    // Visual representation and logic pointing points
    //
    private TextMesh digitTextMesh;
    private int digitValue;
    
    // Game controller of phone number game
    //
    private PhoneGameManager gameManager;

    // Fetching needed components and controller
    //
    private void Awake()
    {
        digitTextMesh = GetComponentInChildren<TextMesh>();
        
        // If no object has the tag, clicks do nothing.
        GameObject gameManagerObject = GameObject.FindGameObjectWithTag("GameManager");
        if (gameManagerObject != null)
        {
            gameManager = gameManagerObject.GetComponent<PhoneGameManager>();
        }
    }
    
    // Parse button do digit values for initial values
    //
    private void Start()
    {
        // Label text that is not an integer leaves digitValue at 0.
        if (digitTextMesh != null && int.TryParse(digitTextMesh.text, out int parsedDigit))
        {
            digitValue = parsedDigit;
        }
    }

    // Button worked as finger pressed on some button on phone
    //
    private void OnMouseDown()
    {
        if(gameManager != null)
        {
            gameManager.OnDigitPressed(digitValue);
        }
    }
    
    // Set button digit
    //
    public void SetDigit(int newDigit)
    {
        // Value and label are updated together, so the parse in Start yields the same digit.
        digitValue = newDigit;
        if (digitTextMesh != null)
        {
            digitTextMesh.text = digitValue.ToString();
        }
    }

    // Play with its position
    //
    public void SetPosition(Vector2 newPosition)
    {
        // Vector2 converts with z = 0.
        transform.position = newPosition;
    }
    
    // Access private values
    //
    public int GetDigit()
    {
        return digitValue;
    }
}
