/*
 * Short-lived sprite that waits a random 0.5–1.3 s, fades its alpha from 1 to 0 over one second,
 * and destroys itself one second after that. It also spins at a rate proportional to the speed
 * reported by its PointPhysics.
 */
using UnityEngine;

public class DinamicParticleItem : MonoBehaviour
{
    PointPhysics pointPhysics;

    SpriteRenderer _renderer;

    float timer = 0;
    float fadeTimer = 1;

    void Awake()
    {
        // Fetched in Awake so it is available before the first Update reads its velocity.
        pointPhysics = GetComponent<PointPhysics>();
    }

    void Start ()
    {
        _renderer = GetComponent<SpriteRenderer>();
        timer = Random.Range(0.5f, 1.3f);
	}
	
	void Update ()
    {
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            fadeTimer -= Time.deltaTime;

            if (fadeTimer <= -1)
            {
                Destroy(gameObject);
            }
        }
        Color c = _renderer.color;
        // fadeTimer falls from 1 to -1; the clamp holds alpha at 0 during the final second before
        // Destroy.
        c.a = Mathf.Clamp01(fadeTimer);
        _renderer.color = c;

        // At a speed of 1 the sprite turns 2000 degrees per second about its forward axis.
        transform.Rotate(Vector3.forward, pointPhysics.GetVelocity().magnitude * Time.deltaTime * 2000f);
    }
}
