/*
 * Handles a coin that lies in the level and can be collected. It registers with GameReferee on
 * Awake, takes a sequential id and unregisters when destroyed. Each frame it turns to face the
 * camera. PointPhysics reports impacts through OnHit, which plays a drop sound scaled by speed.
 * Pickup applies the coin's cost to the tank, starts a UI coin flight toward the tank's
 * sessionPosition and destroys the coin.
 */
using UnityEngine;

public class GCoin : MonoBehaviour {
    /// <summary>
    /// The counter is shared by all coins, so ids follow creation order: the third coin created
    /// gets 2.
    /// </summary>
    private static int gCoinId;
    PointPhysics pointPhysics;
    public int coinId;
    public float cost;
	void Awake(){
		var animator = GetComponent<Animator> ();
		// A random seed from 0 to 4 keeps coins from animating in step.
		animator.SetFloat ("seed", Random.Range (0f, 4));
        pointPhysics = GetComponent<PointPhysics>();
        pointPhysics.onHitAction = OnHit;
        GameReferee.P.RegisterGCoin(this);
        this.coinId = gCoinId;
        gCoinId++;
    }
    void Start()
    {
        rotateSpeed = Random.Range(0.9f, 1.1f);
        GetComponent<Animator>().SetFloat("speed", rotateSpeed);
    }

	void LateUpdate(){
        transform.LookAt(GameCamera.P.transform.position);
	}

    void OnHit(Vector3 velocity)
    {
        // The volume is 1 percent of the impact speed, capped at 0.3: speed 10 gives 0.1 and speed
        // 50 gives 0.3.
        if (velocity.magnitude > 0.3f)
        {
            AudioManager.PlayFxClip("coinDrop", Mathf.Clamp(velocity.magnitude * 0.01f, 0, 0.3f));
        }
    }
   

	float rotateSpeed;
    public float timePos;
    float timer;
    public float GetTimer()
    {
        return timer;
    }

    void FixedUpdate()
    {
        // Counts the fixed-step seconds since spawn, as read by GetTimer.
        timer += Time.fixedDeltaTime;
        var p = transform.position;
        transform.position = p;
    }

    public void Pickup(Tank tank)
    {
        AudioManager.PlayFxClip("PickupCoin", 1);

        // The coin's cost reaches the tank through DeltaDamage with its second argument set to
        // true.
        tank.DeltaDamage(cost,true);

        UICoinMovementManager.CollectCoinsRealCount(
            1,
            transform.position,
            tank.sessionPosition
            );

        Destroy(gameObject);
    }

    void OnDestroy()
    {
        GameReferee.P.UnRegisterGCoin(this);
    }

    public Vector3 GetVelocity()
    {
        return pointPhysics.GetVelocity();
    }

    public PointPhysics PhysicsPoint()
    {
        return pointPhysics;
    }

}
