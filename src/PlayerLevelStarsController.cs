using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a row of star slots, filled by activating them in array order. Initialize turns on the
/// first stars. AddStarExperience fills the next empty slot and reports through its callback
/// whether the row is now full. When it is full, the row shrinks to zero, passes true and destroys
/// itself. GetNextAvailableSlotPosition gives where the next star will appear.
/// </summary>
public class PlayerLevelStarsController : MonoBehaviour
{
    public Transform[] PlayerLevelStars;

    private System.Action<bool> callback;
    
    public void Initialize(int initialStar)
    {
        // Show current star exp
        ShowCurrentStarExperience(initialStar);
    }

    private void ShowCurrentStarExperience(int initialStar)
    {
        // initialStar must not exceed the array length or indexing throws; for example, 3 with
        // five slots activates slots 0 to 2.
        for (int i = 0; i < initialStar; i++)
        {
            Transform star = PlayerLevelStars[i];
            star.gameObject.SetActive(true);
        }
    }

    public void AddStarExperience(System.Action<bool> callback)
    {
        // Stored because the full-row case reports only after the shrink tween, from
        // DoneFadeDestroy.
        this.callback = callback;
        
        // Show next available slot
        for (int i = 0, maxSize = PlayerLevelStars.Length; i < maxSize; i++)
        {
            Transform star = PlayerLevelStars[i];
            if (!star.gameObject.activeSelf)
            {
                star.gameObject.SetActive(true);
                break;
            }
        }

        // Checked after filling. For example, with five slots and four active, the fifth turns on,
        // no slot is left, and FadeDestroy runs instead of reporting false.
        if (HasAvailableSlot())
        {
            callback.Invoke(false);
        }
        else
        {
            FadeDestroy();
        }
    }

    public Vector2 GetNextAvailableSlotPosition()
    {
        for (int i = 0, maxSize = PlayerLevelStars.Length; i < maxSize; i++)
        {
            Transform star = PlayerLevelStars[i];
            if (!star.gameObject.activeSelf)
            {
                // Returns the world position, with z dropped by the Vector2 conversion.
                return star.position;
            }
        }

        // Returns (0, 0) when every slot is active.
        return new Vector2(0, 0);
    }

    private bool HasAvailableSlot()
    {
        for (int i = 0, maxSize = PlayerLevelStars.Length; i < maxSize; i++)
        {
            Transform star = PlayerLevelStars[i];
            if (!star.gameObject.activeSelf)
            {
                return true;
            }
        }

        return false;
    }

    private void FadeDestroy()
    {
        this.gameObject.transform.DOScale(0, 0.5f).OnComplete(DoneFadeDestroy);
    }

    private void DoneFadeDestroy()
    {
        // true tells the caller the row filled up; Unity's Destroy then removes the object at the
        // end of the frame.
        callback.Invoke(true);

        Destroy(gameObject);
    }

}
