using UnityEngine;

public class TankBelt : MonoBehaviour {
    public Tank tank;
    Renderer _renderer; 
    public Vector2 offset;
    float drift;
    public bool eTank;
    public float speed = 1;

    void Start() {
        _renderer = GetComponent<Renderer>();
        eTank = tank != null;
    }

    void FixedUpdate() {
        if(eTank && !tank.IsMoveing()) {
            // Drift accumulates only while the tank isn't moving under its own control.
            drift += tank.GetVelocityP();
        }
    }

    void Update() {
        float sign = 1f;
        if (tank != null) {
            sign = (tank.sessionPosition == SessionPosition.Left? 1: -1);
        }
        // Scroll follows negated x plus accumulated drift; sign reverses it for tanks not on the
        // left.
        _renderer.material.mainTextureOffset = offset + new Vector2((-transform.position.x + drift) * speed * sign, 0);
    }
}
