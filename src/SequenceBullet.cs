/*
 * Carrier bullet that spawns child bullets at set times. Each entry fires once when the elapsed
 * time reaches its fireTime, rotated by its angle offset and given the parent's owner, damage,
 * upgrade and power. The carrier destroys itself once time passes the last entry's fireTime.
 */
using System;
using UnityEngine;

[Serializable]
public class sequence_bullet_class
{
    public GameObject child_perfab;
    public float fireTime;
    [Range(0, 1)]
    public float speed;
    [Range(-10, 10)]
    public float angleOffset;
    [HideInInspector]
    public bool e = false;
    [Range(0, 1)]
    public float costWeight;
}

public class SequenceBullet : BulletBase 
{
    [Space(30)]
    public sequence_bullet_class[] sequence_bullets;

    public override void BulletStart()
    {
        foreach (sequence_bullet_class entry in sequence_bullets)
        {
            // Arms every entry; e is cleared when that entry fires, so each child spawns at most
            // once.
            entry.e = true;
        }
    }

    public override void BulletUpdate(float time)
    {
        foreach (sequence_bullet_class entry in sequence_bullets)
        {
            if (entry.e)
            {
                if (entry.fireTime <= GetTime())
                {
                    entry.e = false;

                    GameObject child = Instantiate(entry.child_perfab, transform.position, transform.rotation);
                    child.transform.Rotate(0, 0, entry.angleOffset, Space.Self);

                    BulletBase bullet = child.GetComponent<BulletBase>();
                    bullet.maxBulletHeight = maxBulletHeight;
                    bullet.Owner = Owner;
                    bullet.damage_p = damage_p;
                    bullet.myCostWeight = entry.costWeight;
                    // The entry's speed fraction scales the parent's speed, e.g. 0.5 of 20 gives
                    // 10, passed through SetRndSeed.
                    bullet.SetRndSeed(entry.speed * GetSpeed());
                    bullet.SetUpgrade(upgrade);
                    bullet.SetPower(GetPower());
                    bullet.SetBulletOffset(Owner.controller.ai.shootingSim.offset);
                }
            }
        }

        // The end is judged only by the last array entry, so an earlier entry with a later
        // fireTime would not get to fire.
        if (sequence_bullets.Length > 0 && GetTime() > sequence_bullets[sequence_bullets.Length - 1].fireTime)
        {
            CustomDestroy();
        }
    }


    public override void OnHitBullet(Vector3 hitPoint, Vector3 velosity)
    {
    }

}
