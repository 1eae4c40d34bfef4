/*
 * Slides this RectTransform left at scroll_speed units per second and jumps it right by its width
 * once x passes minus its width.
 */
using UnityEngine;

public class ScrollTect : MonoBehaviour
{
    public float scroll_speed = 1.0f;

    RectTransform rect;
    void Start()
    {
        rect = GetComponent<RectTransform>();

    }

    // Update is called once per frame
    void Update()
    {
        rect.position -= new Vector3(scroll_speed, 0, 0) * Time.deltaTime;

        if (rect.position.x < -rect.rect.width) {
            rect.position += new Vector3(rect.rect.width, 0, 0);
        }
    }
}
