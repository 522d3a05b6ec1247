/*
 * Shows remaining lives as a fill bar that eases toward the current ratio and as a row of icons.
 * SetMaxLives must run before UpdateLives or ResetMeter, because it sets both the divisor and the
 * clamp ceiling. CloudGameManager calls it at round start and calls UpdateLives after each lost
 * life.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatienceMeter : MonoBehaviour
{
    [Header("Визуальные элементы")]
    public Image fillImage;
    public Image[] lifeIcons;
    public Color fullColor = Color.green;
    public Color mediumColor = Color.yellow;
    public Color lowColor = Color.red;
    
    [Header("Настройки")]
    public float updateSpeed = 5f;
    
    private int maxLives;
    private int currentLives;
    private float targetFillAmount;
    
    void Start()
    {
        if (fillImage != null)
        {
            fillImage.color = fullColor;
        }
    }
    
    void Update()
    {
        if (fillImage != null)
        {
            // The factor deltaTime * updateSpeed closes a fixed share of the remaining gap each
            // frame; at 60 fps and speed 5 that is about 8%, so the bar slows as it nears the
            // target.
            fillImage.fillAmount = Mathf.Lerp(
                fillImage.fillAmount, 
                targetFillAmount, 
                Time.deltaTime * updateSpeed
            );
        }
    }
    
    public void SetMaxLives(int lives)
    {
        maxLives = lives;
        currentLives = lives;
        UpdateVisuals();
    }
    
    public void UpdateLives(int newLives)
    {
        currentLives = Mathf.Clamp(newLives, 0, maxLives);
        UpdateVisuals();
    }
    
    void UpdateVisuals()
    {
        // Example with 3 lives: 2 lives give 0.667, which is above 0.66, so fullColor; 1 life
        // gives 0.333, above 0.33, so mediumColor; only 0 lives gives lowColor.
        targetFillAmount = (float)currentLives / maxLives;
        
        if (fillImage != null)
        {
            if (targetFillAmount > 0.66f)
            {
                fillImage.color = fullColor;
            }
            else if (targetFillAmount > 0.33f)
            {
                fillImage.color = mediumColor;
            }
            else
            {
                fillImage.color = lowColor;
            }
        }
        
        if (lifeIcons != null && lifeIcons.Length > 0)
        {
            for (int i = 0; i < lifeIcons.Length; i++)
            {
                if (lifeIcons[i] != null)
                {
                    // Only the first currentLives icons stay visible, so the icons disappear from
                    // the end of the array.
                    lifeIcons[i].gameObject.SetActive(i < currentLives);
                }
            }
        }
        
        Debug.Log($"Жизни обновлены: {currentLives}/{maxLives}");
    }
    
    public int GetCurrentLives()
    {
        return currentLives;
    }
    
    public void ResetMeter()
    {
        currentLives = maxLives;
        UpdateVisuals();
    }
}
