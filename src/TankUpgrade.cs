/*
 * Shows the sprites listed for the current upgrade level, 0 to 2, and hides those of every other
 * level, redoing this only when the level changes.
 */
using UnityEngine;

public class TankUpgrade : MonoBehaviour
{
    [Range(0, 2)]
    public int currentUpgrade;
    public TankUpgradeLevel[] levelSetup;

    /// <summary>
    /// Starts at -100 so the first Update always applies the sprites.
    /// </summary>
    private float lastH = -100;

    public void SetUpgradeLevel(int level)
    {
        currentUpgrade = level;
    }

    public void Upgrade()
    {
        // Increments stop at level 2.
        if (IsMaxUpgraded() == false)
        {
            currentUpgrade++;
        }
    }

    public bool IsMaxUpgraded()
    {
        return currentUpgrade >= 2;
    }

    void Update()
    {
        // h changes only when currentUpgrade changes: 0 gives 0, 1 gives 1, and 2 gives about
        // 2.14.
        float h = Mathf.Pow(currentUpgrade, 1.1f);

        if (lastH != h)
        {
            if (levelSetup.Length > 0)
            {
                foreach (TankUpgradeLevel level in levelSetup)
                {
                    foreach (SpriteRenderer spriteRenderer in level.enableSprites)
                    {
                        if (spriteRenderer != null)
                        {
                            spriteRenderer.enabled = false;
                        }
                    }
                }

                // levelSetup needs an entry at index currentUpgrade.
                foreach (SpriteRenderer spriteRenderer in levelSetup[currentUpgrade].enableSprites)
                {
                    if (spriteRenderer != null)
                    {
                        spriteRenderer.enabled = true;
                    }
                }
            }
        }

        lastH = h;
    }
}

[System.Serializable]
public class TankUpgradeLevel
{
    public SpriteRenderer[] enableSprites;
    [Range(0, 100)]
    public int shieldPercent;
}
