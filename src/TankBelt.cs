using UnityEngine;

public class TankBelt : MonoBehaviour {
    public Tank tank;
    Renderer SMR; 
    public Vector2 offset;
    float f;
    public bool eTank;
    public float speed = 1;

    void Start() {
        SMR = GetComponent<Renderer>();
        eTank = tank != null;
    }

    void FixedUpdate() {
        if(eTank && !tank.IsMoveing()) {
            // Drift accumulates only while the tank isn't moving under its own control.
            f += tank.GetVelocityP();
        }
    }

    void Update() {
        float s = 1f;
        if (tank != null) {
            s = (tank.sessionPosition == SessionPosition.Left? 1: -1);
        }
        // Scroll follows negated x plus accumulated drift; s reverses it for tanks not on the
        // left.
        SMR.material.mainTextureOffset = offset + new Vector2((-transform.position.x + f) * speed * s, 0);
    }
}
