/*
 * Displays a coin amount. SetValue stores the coins and refreshes the sprite tier, animator flag
 * and collider. Update counts the shown number toward the stored value and mirrors the text when
 * the camera is reversed.
 */
using UnityEngine;
using TMPro;

public class Bank : MonoBehaviour {

    public SpriteRenderer _render;
    public Sprite[] textures;
    public float containsWeight = 0.7f;


    public float coins {
        get { return _coins.value; }
        set { _coins.value = value; }
    }

    public TextMeshPro text;

    BoxCollider boxCollider;
    public GameObject hintObject;

    private void Start() {
        boxCollider = GetComponent<BoxCollider>();
        Refresh();
        txtTransform = text.transform;
    }
    Transform txtTransform;
    float uiCoins = 0;
    void Update() {
        txtTransform.localScale = new Vector3(GameManager.P.reverseCam ? -1 : 1, 1, 1);
        if (uiCoins != coins) {
            // The counter moves at a speed that covers the full league coin amount in 4.5 s, e.g.
            // about 222 per second for 1000.
            uiCoins = Mathf.MoveTowards(uiCoins, coins, Match.GetLeagueCoins() * Time.deltaTime / 4.5f);
            if (uiCoins >= 1) {
                // Amounts below 1 show as blank.
                text.text = ((int)uiCoins).ToString("#");
            } else {
                text.text = string.Empty;
            }
        }
    }
    SFloat _coins = new SFloat();

    public void ShowHint() {
        if (hintObject) {
            hintObject.SetActive(true);
        }
    }
    public void HideHint() {
        if (hintObject) {
            hintObject.SetActive(false);
        }
    }

    public void SetValue(float value) {
        coins = value;
        Refresh();
    }

    public float GetCoins() {
        return coins;
    }

    void Refresh() {
        // Fill rate is the coin share times containsWeight. For example, 600 of 1000 gives 0.42,
        // which selects textures[2].
        var rate = (coins / Match.GetLeagueCoins()) * containsWeight;
        Animator anim = GetComponent<Animator>();
        if (anim) {
            anim.SetBool("show", coins >= 1);
        }
        if (boxCollider != null) {
            // The collider is only active while coins are positive.
            boxCollider.enabled = coins > 0;
        }

        if (rate > 0.6f) {
            _render.sprite = textures[3];
        } else if (rate > 0.4f) {
            _render.sprite = textures[2];
        } else if (rate > 0.1f) {
            _render.sprite = textures[1];
        } else {
            _render.sprite = textures[0];
        }
    }
}
