/*
 * Plays a shield's Show, Active and Hide animator states with sounds, and reports active only
 * between ShieldActive and the next Show or Hide.
 */
using UnityEngine;

public class TankShield : MonoBehaviour
{
    Animator shieldAnimator;
    bool isShieldActive = false;

    public Vector3 offset;

    public AudioClip activeShield;
    public AudioClip deActiveShield;
    public AudioClip hitAudioClip;
    public GameObject root;
    private void Awake()
    {
        shieldAnimator = GetComponent<Animator>();
        if (root)
        {
            root.SetActive(false);
        }
    }

    int updateCount = 0;
    private void Update()
    {
        // The count goes from 0 to 1, then 1 to 2, and root is enabled on the third Update and on
        // each frame after.
        if (updateCount == 2)
        {
            if (root)
            {
                root.SetActive(true);
            }
        }
        else
        {
            updateCount++;
        }
    }

    public bool IsShieldActive()
    {
        return isShieldActive;
    }

    public void ShieldShow()
    {
        shieldAnimator.Play("Show");
        isShieldActive = false;

    }

    public void OnHit(Vector3 dir)
    {
        // Pitch varies randomly between 0.9 and 1.1, so repeated hits sound different.
        AudioManager.PlayAudioFx(hitAudioClip, 1f, Random.Range(0.9f, 1.1f), true, 0f);
    }

    public void ShieldActive()
    {
        AudioManager.PlayAudioFx(activeShield, 0.6f);

        shieldAnimator.Play("Active");
        isShieldActive = true;
    }

    public void ShieldHide()
    {
        AudioManager.PlayAudioFx(deActiveShield, 0.6f);

        shieldAnimator.Play("Hide");
        isShieldActive = false;
        // The object is destroyed 7 seconds after hiding starts.
        Destroy(gameObject, 7);
    }

    public void Move(Vector3 pos)
    {
        transform.position = pos + offset;
    }
}
