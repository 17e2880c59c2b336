/*
 * Removes itself one second after Start, spawning destroyParticle at its position first if one is
 * set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Box : MonoBehaviour {

    public GameObject destroyParticle;

    private void Start() {
        StartCoroutine(process());
    }

    void Update() {

    }
    IEnumerator process() {
        yield return new WaitForSeconds(1);
        if (destroyParticle != null) {
            Instantiate(destroyParticle, transform.position, Quaternion.identity);
        }
        Destroy(gameObject);
    }
}
