using UnityEngine;

/**
 * Controller for array of bullets
 * 
 */
public static class BulletController
{
    /**
     * Stops bullets
     * 
     * @param Bullet[]: bullets
     */
    public static void Stop(Bullet[] bullets)
    {
        // Throws if the array is null. CheckBullets only logs that case.
        for (int i = 0; i < bullets.Length; i++)
        {
            bullets[i].Stop();
        }
    }

    public static void Stop(Bullet bullet)
    {
        bullet.Stop();
    }

    /**
     * For bug fixing
     * Check if bullets == null or bullets.Length == 0
     */
    public static void CheckBullets(Bullet[] bullets, string unitTag)
    {
        if (bullets == null)
        {
            Debug.LogError("bullets = null: " + unitTag);
        }
        else 
        {
            if (bullets.Length == 0)
                Debug.LogError("bullets.Length = 0: " + unitTag);
        }
    }
}
