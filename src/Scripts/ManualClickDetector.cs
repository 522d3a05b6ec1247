/*
 * On each left click, converts the mouse position to world space through Camera.main and looks for
 * a 2D collider at that point. If the collider found belongs to this object, it turns this
 * object's sprite red.
 */
using UnityEngine;

public class ManualClickDetector : MonoBehaviour
{
    private void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Vector3 mousePos = Input.mousePosition;
            Vector2 worldPos = Camera.main.ScreenToWorldPoint(mousePos);

            // OverlapPoint returns a single collider, so where colliders overlap it may be another
            // object's.
            Collider2D hit = Physics2D.OverlapPoint(worldPos);

            if (hit != null)
            {
                Debug.Log("Клик по объекту: " + hit.gameObject.name);

                if (hit.gameObject == this.gameObject)
                {
                    Debug.Log("Это наш квадрат!");
                    GetComponent<SpriteRenderer>().color = Color.red;
                }
            }
            else
            {
                Debug.Log("Клик в пустоту");
            }
        }
    }
}
