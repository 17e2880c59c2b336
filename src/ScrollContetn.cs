/*
 * A MonoBehaviour offering alpha- and scale-change calls, each given a target value and a speed.
 */
using UnityEngine;

public class ScrollContetn : MonoBehaviour {

    void Start() {
        
    }

    public void ChangeAlpha(float targetAlpha, float speed) {

    }

    public void ChangeScale(float targetScale, float speed) {

    }
}
