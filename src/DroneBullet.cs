/*
 * Moves one drone shot toward its target tank each frame and applies its damage when it arrives.
 * It aims at a point 2 units above the tank and re-rolls a random sideways offset every frame,
 * which makes the path wobble. A linecast along each step removes the bullet when it crosses a
 * Shield-tagged object. Every way the bullet is removed ends in OnDestroy, which spawns the
 * explosion particles.
 */
using UnityEngine;

public class DroneBullet : MonoBehaviour
{
    public Tank fromTank;
    public Tank targetTank;
    public int damageCount;
    public float speedMin = 5;
    public float speedMax = 5;
    float speed = 5;
    public GameObject expositionParticlePerfab;    
    public AudioClip startAudioFx, expositionAudioFx;
    //--------------------------------- //
    private void Start()
    {
        // With the default min and max both at 5, the speed is always 5.
        speed = Random.Range(speedMin, speedMax);
        AudioManager.PlayAudioFx(startAudioFx, 0.4f, Random.Range(0.95f, 1.05f));
    }
    void Update()
    {
        if (targetTank != null)
        {
            Vector3 targetPos =
                targetTank.transform.position +
                Vector3.right * Random.Range(-1f, 1f) +
                Vector3.up * 2;


            Vector3 nextPos = transform.position;
            Vector3 lastPos = nextPos;
            // MoveTowards never overshoots: at speed 5 and 60 fps each step is about 0.08 units.
            nextPos = Vector3.MoveTowards(nextPos, targetPos, speed * Time.deltaTime);

            RaycastHit hit;
            if (Physics.Linecast(lastPos, nextPos, out hit))
            {
                // Only objects tagged Shield stop the bullet; any other hit is ignored.
                if (hit.transform.CompareTag("Shield"))
                    Destroy(gameObject);
            }

       
            transform.position = nextPos;
            transform.right = (targetPos - transform.position).normalized;

            // Arrival counts once the bullet is within 0.2 of the jittered aim point.
            if (Vector3.Distance(transform.position, targetPos) < 0.2f)
            {
                targetTank.DeltaDamage(damageCount);
                targetTank.Shake(Random.Range(0.1f, 0.2f));

                AudioManager.PlayAudioFx(expositionAudioFx, 0.4f, Random.Range(0.95f, 1.05f));
                Destroy(gameObject);
            }
        } else {
            // A bullet whose target is gone is removed without doing damage.
            Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
            // This runs on every removal, so the explosion also appears on shield hits and lost
            // targets.
            if (this.expositionParticlePerfab != null)
                Instantiate(this.expositionParticlePerfab, transform.position, Quaternion.identity);
    }
}
