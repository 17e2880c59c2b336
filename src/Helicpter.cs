/*
 * A helicopter that flies along GameResourceManager.P.skyWay_1, a time-keyed curve, and grants a
 * gift when shot. Each physics step advances _time and places the object at the curve point for
 * that time. The rightToLeft flag decides whether the time is counted from the curve start or from
 * its end. A bullet hit applies the gift picked in Start, which is either coins or a spawned
 * bullet. The body then flashes, a sound plays and the object destroys itself. Awake registers the
 * object as GameReferee.P.currentHelicopter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Helicpter : Actor
{
    public bool rightToLeft;
    public Transform _root;
    public Transform fixPosTransform;
    public SpriteRenderer helicopterBody;
    public bool isEndWay;
    public Transform fPoint;
    public SpriteRenderer giftSpriteRenderer;
    public int giftMode;
    public bool endWork;
    public Transform firePoint;
    public float _time;
    public HeliGiftClass[] gifts;
    bool isDestroying;
    public AudioClip expositionAudioClip;
    AudioSource audioSource;
    public float syncHeliPosSpeedOffset { get; set; }

    public float speed = 2;
    public float volume = 0.2f;
 
    public void AddOffsetTime(float offset)
    {
        _time += offset;
    }
    void Awake()
    {
        GameReferee.P.currentHelicopter = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        // The seed is the giftMode value set before Start, so the same starting value picks the
        // same gift index each time. The line after that overwrites giftMode with an index in [0,
        // gifts.Length).
        Random.InitState(giftMode);
        giftMode = Random.Range(0, gifts.Length);
        giftSpriteRenderer.sprite = gifts[giftMode].texture;
        UI_HUDLocatorManager.Make(fixPosTransform);
        var giftScale = giftSpriteRenderer.transform.localScale;
        // Mirrors the gift sprite. The sign is (reverseCam ? 1 : -1) * (rightToLeft ? -1 : 1), so
        // reverseCam false with rightToLeft true keeps x as it is (-1 * -1 = 1).
        giftSpriteRenderer.transform.localScale = new Vector3(giftScale.x * (GameManager.P.reverseCam ? 1 : -1) * (rightToLeft ? -1 : 1), giftScale.y, giftScale.z);
    }


    /// <summary>
    /// With rightToLeft the curve time is _time itself. Otherwise it runs backwards: for a curve of
    /// length 40 and _time 10 it gives 30.
    /// </summary>
    public float GetTimePos()
    {
        if (rightToLeft)
        {
            return _time;
        }
        return GameResourceManager.P.skyWay_1.GetLengthPatch() - _time;
    }
    /// <summary>
    /// Uses the same mapping as GetTimePos, applied to _time + delta.
    /// </summary>
    public float GetTimeNext(float delta)
    {
        if (rightToLeft)
        {
            return _time + delta;
        }
        return GameResourceManager.P.skyWay_1.GetLengthPatch() - (_time + delta);
    }
    // Update is called once per frame
    void FixedUpdate()
    {
        // Reads the curve time before advancing _time, so each step draws the position one step
        // behind. At speed 2 and a 0.02 s step, _time grows by 0.04.
        var timePos = GetTimePos();
        _time += Time.fixedDeltaTime * (speed + syncHeliPosSpeedOffset);
        if (!isEndWay)
        {
            // The end check runs only offline or on the owner's turn. Otherwise isEndWay stays
            // false.
            if (!GameManager.P.IsOnlineGame() || (GameManager.P.IsOnlineGame() && GameReferee.P.IsOwnerTurn()))
            {
                if (rightToLeft)
                {
                    // The end is passed when the curve time leaves [0, length] on the side this
                    // direction heads to. Setting isEndWay does not stop movement; it only fades
                    // the audio in Update.
                    if (timePos > GameResourceManager.P.skyWay_1.GetLengthPatch())
                    {
                        isEndWay = true;
                    }
                }
                else
                {
                    if (timePos < 0)
                    {
                        isEndWay = true;
                    }
                }

            }
        }
        if (rightToLeft)
        {
            _root.localEulerAngles = new Vector3(0, 0, 0);
        }
        else
        {
            // Turns the root 180° around y when the helicopter travels the other way.
            _root.localEulerAngles = new Vector3(0, 180, 0);
        }
        transform.position = TimeToPos(timePos);
    }
    void Update()
    {
        if (audioSource)
        {
            // Fades at 0.5 per second, so from the default 0.2 the volume reaches 0 in 0.4 s.
            audioSource.volume = Mathf.MoveTowards(audioSource.volume, (isEndWay || isExposition) ? 0 : volume, Time.deltaTime * 0.5f);
        }
        if (fixPosTransform != null)
        {
            // Keeps the transform given to UI_HUDLocatorManager.Make in Start on the helicopter.
            fixPosTransform.position = transform.position;
        }
    }

    Tank hitOwner { get; set; }
    public Vector3 TimeToPos(float t)
    {
        return GameResourceManager.P.skyWay_1.TimeToPos(t);
    }
    /// <summary>
    /// endWork makes only the first hit start the explosion. After Go has set endWork, a hit only
    /// sets the flags.
    /// </summary>
    public void BulletHit(BulletBase bullet)
    {
        AnalyticsManager.DesignEvent(AnalyticsManager.Event.Action, AnalyticsManager.Event.HelicopterShot, name);
        hitOwner = bullet.Owner;
        if (!endWork)
        {
            StartCoroutine(ExplositionProcess(bullet));
        }
        isDestroying = true;
        endWork = true;
    }
    bool isExposition;
    /// <summary>
    /// Applies the gift before the flashing. The burst is parented here, so it moves and is
    /// destroyed with the helicopter. The loop runs 15 toggles of 0.04 s each, about 0.6 s, ending
    /// yellow because 14 is even.
    /// </summary>
    IEnumerator ExplositionProcess(BulletBase bullet)
    {
        UseGift(gifts[giftMode], bullet);
        isExposition = true;
        GameObject burst = Instantiate(ShareResource.instance.burstDestroyParticle1, transform.position, Quaternion.identity);
        burst.transform.parent = transform;
        for (int t = 0; t < 15; t++)
        {
            if (t % 2 == 0)
            {
                helicopterBody.color = new Color(1, 1, 0, 1);
            }
            else
            {
                helicopterBody.color = new Color(1, 1, 1, 1);
            }
            yield return Util.FIXED_WAIT(0.04f);
        }
        AudioManager.PlayAudioFx(expositionAudioClip, 0.6f);

        Destroy(gameObject);
    }

    public HeliGiftClass GetCurrentGift()
    {
        return gifts[giftMode];
    }
    private void UseGift(HeliGiftClass gift, BulletBase fromBullet)
    {
        if (gift.type == HeliGiftType.Coin)
        {
            // The amount is a percentage of the league coins: 250 coins at 30% gives 75.
            float coinAmount = (int)Mathf.Round(Match.GetLeagueCoins() * (gift.coinPersent / 100f));
            if (gift.makeGcoin)
            {
                // Seeding from _time means the same time gives the same coin scatter.
                Random.InitState((int)(_time * 20));
                // Splits the amount evenly, so 75 coins over 5 GCoins makes each worth 15.
                var coinCost = coinAmount / gift.gCoinCount;
                for (int i = 0; i < gift.gCoinCount; i++)
                {
                    var coin = Instantiate(GameResourceManager.P.gCoinPerfab, transform.position, Quaternion.identity).GetComponent<GCoin>();
                    coin.cost = coinCost;
                    var coinPhysics = coin.GetComponent<PointPhysics>();
                    coinPhysics.force = Vector3.up * Random.Range(20f, 25f) + Vector3.right * Random.Range(-4f, 4f);
                    coinPhysics.bounce = Random.Range(0.5f, 0.8f);
                }
            }
            else if (fromBullet.Owner != null)
            {
                // Without spawned coins, the amount goes straight to the shooter's health and the
                // UI animation.
                fromBullet.Owner.health += coinAmount;
                UICoinMovementManager.CollectCoins((int)coinAmount, transform.position, fromBullet.Owner.sessionPosition);
            }
            AudioManager.PlayFxClip("CollectPackCoins");

        }
        else if (gift.type == HeliGiftType.Bullet)
        {
            // The gift bullet inherits Owner and Enamy from the bullet that hit.
            var giftBullet = Instantiate(gift.perfab, firePoint.position, firePoint.rotation).GetComponent<BulletBase>();
            if (giftBullet != null)
            {
                giftBullet.Owner = fromBullet.Owner;
                giftBullet.Enamy = fromBullet.Enamy;
                giftBullet.SetAsFromBox();
                giftBullet.SetPower(0.3f);
            }


        }

    }

    public void Go()
    {
        // Setting endWork means later hits no longer start the explosion. The coroutine is started
        // by its string name, UpSpeed.
        endWork = true;
        StartCoroutine("UpSpeed");
    }

    public void SetTime(float t)
    {
        _time = t;
        // Places the object at the curve point for the raw _time, without GetTimePos mapping.
        transform.position = TimeToPos(_time);
    }
    public float GetTime()
    {
        return _time;
    }

    public bool IsDestroying()
    {
        return isDestroying;
    }

    void OnDestroy()
    {

    }

}

/// <summary>
/// Serializable gift settings. For coin gifts, coinPersent (0–100) sets the share of league coins,
/// and gCoinCount sets how many GCoin objects split it.
/// </summary>
[System.Serializable]
public class HeliGiftClass
{
    public HeliGiftType type;//type of gift
    public bool makeGcoin;// make gold coin
    [Range(0, 100)]
    public int coinPersent;//amount of coins (in %) league   coin
    public int gCoinCount = 5;
    public Sprite texture;//suprite of textress
    public GameObject perfab;//perfab of gift bullet
}
