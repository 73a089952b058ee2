/*
 * Shows a partly filled star by scaling a mask's height. Awake records the full height, so it must
 * run before UpdateFill, which clamps the fraction to 0..1; 0.25 of 80 gives 20.
 */
using UnityEngine;

public class StarFillController : MonoBehaviour {
    public float fillPercentage;
    public RectTransform maskTransform;

    private float maskOriginalHeight;

    void Awake () {
        maskOriginalHeight = maskTransform.sizeDelta.y;
    }

    public void UpdateFill(float _fillPercentage) {
        fillPercentage = _fillPercentage;

        if(fillPercentage > 1) {
            fillPercentage = 1;
        }

        if(fillPercentage < 0) {
            fillPercentage = 0;
        }

        maskTransform.sizeDelta = new Vector2(maskTransform.sizeDelta.x, fillPercentage * maskOriginalHeight);
    }
}
