/*
 * On enable, places this holder at local y -4 and starts the credit loop; on disable, kills tweens
 * that target this transform.
 */
using UnityEngine;
using DG.Tweening;

public class CreditsRollHolderController : MonoBehaviour
{
    public CreditRollController creditRollController;
	void OnEnable()
    {
        transform.localPosition = new Vector2(transform.localPosition.x, -4);
        creditRollController.RollUp();
    }

    void OnDisable()
    {
        DOTween.Kill(transform);
    }
}
