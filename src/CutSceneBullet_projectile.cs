/*
 * Straight-line projectile that picks a random aim point between target_a and target_b and moves
 * toward it each physics step. It checks its swept path for tank or shield hits, then for crossing
 * the mount and ground paths. The first hit disables further movement, shows the explosion effect
 * and sound, and charges damage to a hit tank; when Owner is another tank, Owner is healed by
 * twice that amount.
 */
using UnityEngine;
using System;

public class CutSceneBullet_projectile : UpgradableItem
{	

	public Transform target_a;
	public Transform target_b;
	Vector3 moveDir;
	Vector3 target;
	Vector3 lastPoint;
	public Tank Owner;

	public SpriteRenderer headRenderer;
	public GameObject expositionParticlePerfab;

	public AudioClip startAudioFx;
    public AudioClip expositionAudioFx;
    

    public float speed = 100;

	[NonSerialized]
	public float damage_p = 10;

	// Use this for initialization
	void Start ()
	{
		target = Vector3.Lerp(target_a.position, target_b.position, UnityEngine.Random.Range(0, 1f));
		transform.LookAt(target);
		moveDir = (target - transform.position).normalized;
		lastPoint = transform.position;
	}

	public override void SetUpgrade(int upgrade)
	{
		base.SetUpgrade(upgrade);

        // Damage comes from the Damage upgrade item when one exists; otherwise damage_p keeps its
        // default of 10.
        var damageItem = properties.upgradeItems.Find(i => i.type == UpgradableItem.Properties.Item.Type.Damage);

        if (damageItem != null)
		{
			damage_p = properties.GetValueUpgrade(damageItem, upgrade);
		}
	}
	
	void FixedUpdate ()
	{
		Vector3 pos = transform.position;
		pos += moveDir * speed * Time.fixedDeltaTime;
		transform.position = pos;

		RaycastHit hit;
		
		// Only one OnHit per step: a tank or shield hit wins over the mount, and the mount wins
		// over the ground.
		bool exposition = false;
		
		if(Physics.Linecast(lastPoint, pos, out hit))
		{
			var tag = hit.transform.tag;

			if(tag.Equals("Tank") || tag.Equals("Shield"))
			{
				exposition = true;
				OnHit(hit.point, tag, hit.transform.GetComponent<Tank>());
			}
		}
		
		Vector3 mountPoint = GameManager.P.mountColliderWay.TimeToPos(GameManager.P.mountColliderWay.Pos_ToTime3D_BY_X(pos.x));
		if(exposition == false && mountPoint.y >= pos.y)
		{
			exposition = true;
			OnHit(mountPoint, "Mount");
		}
		
		Vector3 groundPoint = GameManager.P.mainWay.TimeToPos(GameManager.P.mainWay.Pos_ToTime3D_BY_X(pos.x));
		if(exposition == false && groundPoint.y >= pos.y)
		{
			exposition = true;
			OnHit(groundPoint, "Ground");
		}


        // The next step sweeps from here, so the linecast covers the whole distance moved.
        lastPoint = pos;
    }

	public float CostCoins()
    {
        // Damage scales the league coins, e.g. damage_p 10 with 200 league coins gives 20.
        return (damage_p / 100.0f) * Match.GetLeagueCoins();
    }

    private void OnHit(Vector3 point, string tag, Tank tank = null)
    {
        enabled = false;

		if(headRenderer)
        {
			headRenderer.enabled = false;
        }

		if(expositionParticlePerfab != null)
		{
			GameObject particle = Instantiate(expositionParticlePerfab, point, Quaternion.identity);
			Destroy(particle, 3);
		}

        AudioManager.PlayAudioFx(expositionAudioFx, 0.4f, UnityEngine.Random.Range(.95f, 1.05f), true);

        if (tag.Equals("Tank") && tank != null)
        {
			tank.DeltaDamage(-CostCoins());

            if(Owner && Owner != tank)
            {
				Owner.health += CostCoins() * 2;
            }
		}

        Destroy(gameObject, 2);
    }
}
