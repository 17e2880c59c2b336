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
        foreach (sequence_bullet_class i in sequence_bullets)
        {
            // All entries are re-armed on start so each fires exactly once.
            i.e = true;
        }
    }

    public override void BulletUpdate(float time)
    {
        foreach (sequence_bullet_class i in sequence_bullets)
        {
            if (i.e)
            {
                if (i.fireTime <= GetTime())
                {
                    i.e = false;

                    GameObject go = Instantiate(i.child_perfab, transform.position, transform.rotation);
                    go.transform.Rotate(0, 0, i.angleOffset, Space.Self);

                    BulletBase bullet = go.GetComponent<BulletBase>();
                    bullet.maxBulletHeight = maxBulletHeight;
                    bullet.Owner = Owner;
                    bullet.damage_p = damage_p;
                    bullet.myCostWeight = i.costWeight;
                    // The child's speed is this entry's fraction of the parent's speed.
                    bullet.SetRndSeed(i.speed * GetSpeed());
                    bullet.SetUpgrade(upgrade);
                    bullet.SetPower(GetPower());
                    bullet.SetBulletOffset(Owner.controller.ai.shootingSim.offset);
                }
            }
        }

        // The parent is destroyed once past the last entry's time, so entries are expected sorted
        // by fireTime; an empty array never destroys it here.
        if (sequence_bullets.Length > 0 && GetTime() > sequence_bullets[sequence_bullets.Length - 1].fireTime)
        {
            CustomDestroy();
        }
    }


    public override void OnHitBullet(Vector3 hitPoint, Vector3 velosity)
    {
    }

}
