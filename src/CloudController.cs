/*
 * Each frame eases this element's position toward the scroll view's, so it trails the scrolling.
 */
using UnityEngine;

public class CloudController : MonoBehaviour
{
    public float lerpSpeed;
    public RectTransform scrollView;
    void Update()
    {
        GetComponent<RectTransform>().position = Vector3.Lerp(transform.position, scrollView.position, lerpSpeed * Time.deltaTime);
    }
}
