/*
 * Moves its object each frame by the raw horizontal and vertical input at moveSpeed units a
 * second, unless another script has locked movement.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    [Header("Движение")]
    public float moveSpeed = 5f;
    
    private bool isMovementLocked = false;

    void Update()
    {
        // Во время диалога и мини-игры игрок стоит
        if (isMovementLocked) return;
        
        float horizontal = Input.GetAxisRaw("Horizontal");
        float vertical = Input.GetAxisRaw("Vertical");
        
        // Diagonals are not normalised: with both axes at 1, the object moves 5 × √2, about 7.07
        // units a second.
        transform.position += new Vector3(horizontal, vertical, 0f) * moveSpeed * Time.deltaTime;
    }

    // Заблокировать движение
    public void LockMovement()
    {
        isMovementLocked = true;
    }

    // Разблокировать движение
    public void UnlockMovement()
    {
        isMovementLocked = false;
    }
}
