/*
 * Drives a ten-slot prize wheel with a free side and a premium side. Slot gifts are filtered by
 * player level and weighted by chance. A spin starts from an available free-spin timer or a fully
 * watched ad. It then accelerates, refills the slots midway, decelerates and snaps to a whole
 * slot. It awards that slot's gift, restarts the free timer or grants XP, and only then clears the
 * working flag that blocks spinning, hiding and side changes. Update keeps the free button and
 * ambient audio in step with visibility and ad state, while FixedUpdate springs the handle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections;

public class UISpin : MonoBehaviour {

    /// <summary>
    /// Change marks a side-flip animation in progress; ChangeSide will not start another while it
    /// is set.
    /// </summary>
    public enum SpinState
    {
        Free,
        Prim,
        Change
    }

    public static UISpin instnace;

    public Animator collectGiftAnimator;
    public TextMeshProUGUI collectCountText;

    public Image collectCoinIcon;
    public Image motionBlur;
    public RectTransform spineTransform;
    public Transform slotListTransform;
    public RectTransform spineHandleTransform;
    public RectTransform spineHandle2Transform;
    public Animator selectedSlot_lightAnimator;
    public Animator xpEffect;
    public TextMeshProUGUI xpText;
    /// <summary>
    /// Wheel position in slot units: each whole unit is one of the ten slots, drawn as 36 degrees,
    /// and its rounded value modulo 10 picks the prize.
    /// </summary>
    public float spineRotation;
    public float handleAngle;

    public AnimationCurve stopEffectCurve;
    public int slotId;
    public RectTransform root;

    public GameObject[] freeActiveLayers;
    public GameObject[] premActiveLayers;

    public AudioSource spinAudioSource;
    public AudioSource spinAmbAudioSource;
    public AudioClip endSpinFx;
    public AudioClip cheerFx;
    public AudioClip startSpinFx;
    public AudioClip spinHandleFx;
    public AudioClip prizeAudioFx;

    public Text freeTimerText;
    public GameObject freeButtonLight;
    public Image freeButtonImage;
    public Sprite freeButton_normal;
    public Sprite freeButton_working;
    public Sprite freeButton_waiting;
    public Sprite freeButton_freeSpin;

    public RawImage particleImage;

    public Transform resourceCollectPoint;

    public SpinState state;
    /// <summary>
    /// isEnded goes false when a spin starts and true once the wheel has picked a slot; isWorking
    /// stays true until the whole prize sequence has finished.
    /// </summary>
    private bool isEnded = true;
    private bool isWorking = false;
    private float speed;
    public WindowsOpener window;
    private float handleRotationValue;
    private float handleRotationValueTemp;
    private int lastHandleVal;

    /// <summary>
    /// Set while a rewarded ad is showing, so a second Spin call cannot start another ad or spin.
    /// </summary>
    private bool showAdsFlag = false;

    public List<SpinGiftClass> freeGifts = new List<SpinGiftClass>();
    public List<SpinGiftClass> sortList = new List<SpinGiftClass>();

    private Animator _animator { get; set; }

    public void FilGifts()
    {
        //یک لیست موقت با تعداد گیفت های موجود ایجاد سپس هر گیفت را به تعداد شانس آیتم خود به این لیست اضافه می کند
        sortList.Clear();
        foreach (SpinGiftClass g in ShareResource.instance.free_spinGifts)
        {
            // A negative minLevel makes a gift available at any level; otherwise the player level
            // must be at least minLevel.
            if (g.minLevel < 0 || (g.minLevel >= 0 && g.minLevel <= GameNetwork.GetLevel()))
            {
                // The loop adds each gift (int)chance + 1 times, so a chance of 2.7 adds it three
                // times and a chance of 0 still adds it once. The sort does not change the odds,
                // since the picks below are uniform over the whole list.
                for (int i = 0; i <= (int)g.chance; i++)
                {
                    sortList.Add(g);
                }
            }
        }
        //پس از ایجاد لیست موقت با تعداد گیفت های موجود آیتم های زیادتر بالای لیست قرار می گیرند
        sortList.Sort((SpinGiftClass y, SpinGiftClass x) => x.chance.CompareTo(y.chance));
        freeGifts.Clear();

        //تعداد گیفت های مورد نمایش در گردونه بصورت رندوم از لیست قبلی انتخاب و به تابلوی گردونه شانس اضافه می شوند
        for (int i = 0; i < 10; i++)
        {
            // Ten uniform picks with replacement, so one gift can fill several slots.
            int pick = UnityEngine.Random.Range(0, sortList.Count);
            freeGifts.Add(sortList[pick]);
        }

        int giftIndex = 0;
        foreach (Transform child in slotListTransform)
        {
            // Only children whose name contains "P" are treated as slots, and they are filled in
            // sibling order starting from freeGifts[0].
            if (child.name.Contains("P"))
            {
                Utility.FindDeepChilld(child, "icon").GetComponent<Image>().sprite = freeGifts[giftIndex].icon;
                Utility.FindDeepChilld(child, "Title").GetComponent<Text>().text = freeGifts[giftIndex].gift.GetData();
                giftIndex++;
            }
        }
    }

    /// <summary>
    /// A free spin is available only when the main menu and the network exist. It also needs either
    /// no FreeSpin timer yet or an existing timer that is done.
    /// </summary>
    public static bool ExistFreeSpin()
    {
        if (!MainMenu.ExistInScene())
        {
            return false;
        }

        if (!GameNetwork.Exist())
        {
            return false;
        }

        if (GameNetwork.HasOnlineTimer("FreeSpin"))
        {
            OnlineTimer onlineTimer = GameNetwork.GetOnlineTimer("FreeSpin");
            return onlineTimer.IsDone();
        }
        else
        {
            return true;
        }
    }
    public static void UseFreeSpin()
    {
        // Restarting the FreeSpin timer with the configured duration is what consumes a free spin.
        GameNetwork.AddOrUpdateOnlineTimer("FreeSpin", ShareResource.instance.freeSpinTimer);
    }

    void Awake()
    {
        window = GetComponent<WindowsOpener>();
        instnace = this;
    }


    // Use this for initialization
    void Start() {
        _animator = GetComponent<Animator>();
        FilGifts();

        if (particleImage)
        {
            particleImage.enabled = false;
        }


    }

    void Update()
    {
        // The ambient loop plays whenever its volume is above zero and stops at zero, so the fade
        // below also starts and stops it.
        if (spinAmbAudioSource.volume > 0f && !spinAmbAudioSource.isPlaying)
        {
            spinAmbAudioSource.Play();
        }

        if (spinAmbAudioSource.volume <= 0f && spinAmbAudioSource.isPlaying)
        {
            spinAmbAudioSource.Stop();
        }

        if (isShow)
        {
            // The step uses fixedDeltaTime even in Update, so the fade moves a fixed amount per
            // frame. At a 0.02 step, it reaches 0.4 after 20 frames.
            spinAmbAudioSource.volume = Mathf.MoveTowards(spinAmbAudioSource.volume, 0.4f, Time.fixedDeltaTime);
        }
        else
        {
            spinAmbAudioSource.volume = Mathf.MoveTowards(spinAmbAudioSource.volume, 0f, Time.fixedDeltaTime);
        }

        if (isShow)
        {

            TimeSpan remaningTime = AdsManager.GetReamingTime(Zone.Spin);

            if (state == SpinState.Free)
            {
                // Free-side button priority: first an available free spin. Next, the wait timer
                // when no ad is ready and the ad cooldown has at least a second left. Then the
                // busy look while spinning, and otherwise the normal ad-spin look.
                if (!IsWorking() && ExistFreeSpin())
                {
                    freeButtonImage.sprite = freeButton_freeSpin;
                    freeTimerText.enabled = false;
                    freeButtonLight.SetActive(true);
                }
                else if (!IsWorking() && (AdsManager.ReadyAdsCount(Zone.Spin) == 0 && remaningTime.TotalSeconds >= 1d))
                {
                    freeTimerText.enabled = ((remaningTime.TotalSeconds >= 1d && !IsWorking()));
                    freeTimerText.text = new CustomTime(remaningTime.TotalSeconds).ToShortString();
                    freeButtonImage.sprite = freeButton_waiting;
                    freeButtonLight.SetActive(false);
                }
                else if (IsWorking())
                {
                    freeButtonImage.sprite = freeButton_working;
                    freeButtonLight.SetActive(false);
                    freeTimerText.enabled = false;
                }
                else
                {
                    freeButtonImage.sprite = freeButton_normal;
                    freeButtonLight.SetActive(true);
                    freeTimerText.enabled = false;
                }

            }
            else if (state == SpinState.Prim)
            {
                // The premium side flips back to free once an ad is ready and the cooldown has run
                // out.
                if (!IsWorking() && (AdsManager.ReadyAdsCount(Zone.Spin) > 0 && remaningTime.TotalSeconds <= 0d))
                {
                    StartCoroutine(ChangeState(SpinState.Free));
                }
            }

        }
    }
    void FixedUpdate()
    {

        // The handle springs back toward 0 degrees each fixed step; the slot ticks below kick its
        // spring state.
        handleRotationValue = Util.SpringAngle(handleRotationValue, 0, ref handleRotationValueTemp, 12, 27);

        RefreshRotate();

        {
            int wholeSlots = Mathf.RoundToInt(spineRotation);
            // Each time the rounded wheel position enters a new slot, a tick plays and 35 per slot
            // crossed is added to the handle's spring state. Crossing two slots in one step adds
            // 70.
            if (wholeSlots - lastHandleVal > 0)
            {
                AudioManager.PlayAudioFx(spinHandleFx, 0.3f, 1f, true);
                handleRotationValueTemp += ((wholeSlots - lastHandleVal) * 35);
            }

            if (spinAudioSource != null)
            {
                if (spinAudioSource.volume > 0.01f && !spinAudioSource.isPlaying)
                {
                    spinAudioSource.Play();
                }
                if (spinAudioSource.volume < 0.01f && spinAudioSource.isPlaying)
                {
                    spinAudioSource.Stop();
                }
                // Spin sound volume follows speed, reaching 0.4 at speed 1. The play and stop
                // checks above act on the previous step's volume.
                spinAudioSource.volume = Mathf.Clamp01(speed) * 0.4f;

            }

            lastHandleVal = wholeSlots;
        }
    }

    public void Spin()
    {
        // Only the free side spins here. A free spin goes straight to SpinStart; otherwise a ready
        // ad is shown and the spin starts from its callback. With neither available, the wheel
        // flips to the premium side.
        if (!isWorking && !showAdsFlag)
        {
            if (state == SpinState.Free)
            {
                if (ExistFreeSpin())
                {
                    SpinStart(true);
                }
                else if (AdsManager.ReadyAdsCount(Zone.Spin) > 0)
                {
                    showAdsFlag = true;
                    AdsManager.ShowAds(showAdsResult, Zone.Spin);
                }
                else
                {
                    ChangeSide(SpinState.Prim);
                }
            }
        }
    }

    void showAdsResult(AdsShowResult result)
    {
        // Only a fully watched ad grants a spin; any other result just clears the ad flag.
        if (result == AdsShowResult.Finished)
        {

            SpinStart();

        }
        showAdsFlag = false;
    }
    void SpinStart(bool asFreeSpin = false)
    {
        if (!isWorking)
        {
            if (asFreeSpin)
            {
                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button, AnalyticsManager.Event.Spin, AnalyticsManager.Event.Free);
            }
            else
            {
                AnalyticsManager.DesignEvent(AnalyticsManager.Event.Button, AnalyticsManager.Event.Spin, AnalyticsManager.Event.Ads);
            }
            selectedSlot_lightAnimator.CrossFade("Normal", 0.2f);
            StartCoroutine(IESpinAsync(asFreeSpin));
        }
    }

    public float GetSpeed()
    {
        return speed;
    }
    public bool IsEnded()
    {
        return isEnded;
    }
    public bool IsWorking()
    {
        return isWorking;
    }
    IEnumerator IESpinAsync(bool asFreeSpin)
    {
        isWorking = true;
        isEnded = false;

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return true;
        yield return true;
        yield return new WaitForSeconds(0.1f);

        AudioManager.PlayAudioFx(startSpinFx, 0.6f, 1f, true);



        bool break_ = false;
        speed = 0f;
        UnityEngine.Random.InitState((int)(Time.time * 30f));
        // The second seed, taken from the current millisecond, replaces the first, so maxSpeed,
        // breakSpeed and the midway gift refill depend on it.
        UnityEngine.Random.InitState(DateTime.Now.Millisecond);
        // maxSpeed is 20 to 30 slots per second at speed 1; breakSpeed sets how quickly the later
        // lerp bleeds speed off.
        float maxSpeed = 20f + UnityEngine.Random.Range(0f, 10f);
        float breakSpeed = UnityEngine.Random.Range(1f, 2f);
        // Speed rises by 0.5 per second, so each ramp stage takes about a second. The slots are
        // refilled between the two stages, while the wheel is already moving.
        while (speed < 0.5f)
        {
            speed += Time.fixedDeltaTime * 0.5f;
            spineRotation += Time.fixedDeltaTime * speed * maxSpeed;
            RefreshRotate();
            yield return new WaitForFixedUpdate();
        }
        FilGifts();
        while (speed < 1f)
        {
            speed += Time.fixedDeltaTime * 0.5f;
            spineRotation += Time.fixedDeltaTime * speed * maxSpeed;
            RefreshRotate();
            yield return new WaitForFixedUpdate();
        }
        speed = 1f;

        while (!break_)
        { 
            // Lerping toward -0.05 rather than 0 lets speed actually cross the 0.04 threshold in
            // finite time instead of only approaching it.
            speed = Mathf.Max(0f, Mathf.Lerp(speed, -0.05f, Time.fixedDeltaTime * breakSpeed));

            if (speed < 0.04f)
            {
                speed = 0f;
                float t = 0f;
                float _fromSpineRotation = spineRotation;
                // The target is the nearest whole slot and _leftover is the signed overshoot: 7.3
                // gives target 7 and leftover 0.3, while 7.6 gives target 8 and leftover -0.4.
                float _toSpineRotation = Mathf.Round(spineRotation);
                float _leftover = spineRotation - Mathf.Round(spineRotation);
                isEnded = true;
                // The prize is fixed here from the rounded position, before the snap animation, so
                // position 17.3 awards freeGifts[7].
                OnEnded(freeGifts[Mathf.RoundToInt(spineRotation) % 10], asFreeSpin);
                while (!break_)
                {
                    t = Mathf.MoveTowards(t, 1, Time.fixedDeltaTime);

                    // The lerp reaches the slot once t is a third. Meanwhile stopEffectCurve,
                    // scaled by the leftover, adds motion over the full second t takes to reach 1.
                    spineRotation = Mathf.Lerp(_fromSpineRotation, _toSpineRotation, t * 3f) + stopEffectCurve.Evaluate(t) * _leftover;


                    if (t >= 1)
                    {
                        break_ = true;
                    }
                    RefreshRotate();
                    yield return new WaitForFixedUpdate();
                }
            }
            if (!break_)
            {
                spineRotation += Time.fixedDeltaTime * speed * maxSpeed;
                RefreshRotate();
                yield return new WaitForFixedUpdate();
            }

        }

    }



    void OnEnded(SpinGiftClass selectedGift, bool asFreeSpin)
    {

        AudioManager.PlayAudioFx(endSpinFx, 0.4f, 1f, true);

        StartCoroutine(OnEndedAsync(selectedGift, asFreeSpin));

    }

    public bool autoClose { get; set; }

    IEnumerator OnEndedAsync(SpinGiftClass selectedGift, bool asFreeSpin)
    {
        AudioManager.PlayAudioFx(prizeAudioFx, 0.4f, 1f, true);
        selectedSlot_lightAnimator.Play("Effect");

        if (particleImage)
        {
            particleImage.texture = EffectGenerator.GetSpinParticle1();
            particleImage.enabled = true;
        }


        EffectGenerator.PlaySpinParticleEffect();

        if(selectedGift.collectIcon != null)
        {
            collectCoinIcon.sprite = selectedGift.collectIcon;
        }
        else
        {
            collectCoinIcon.sprite = selectedGift.icon;
        }

        selectedGift.Collect(AnalyticsManager.ItemIds.Spin_free);

        if (selectedGift.gift.type == GiftType.Gem || selectedGift.gift.type == GiftType.Coin)
            collectCountText.text = "+" + selectedGift.gift.GetData();
        else
            collectCountText.text = string.Empty;


        if (selectedGift.gift.type == GiftType.Coin)
        {
            // Coin and gem gifts fly to the resource point with their value parsed as an integer;
            // other gift types play the generic collect animation.
            UIResourceCollectManager.Make(resourceCollectPoint, int.Parse(selectedGift.gift.data.value), UIResourceCollectManager.Type.Coin);
        }
        else if (selectedGift.gift.type == GiftType.Gem)
        {
            UIResourceCollectManager.Make(resourceCollectPoint, int.Parse(selectedGift.gift.data.value), UIResourceCollectManager.Type.Gem);
        }
        else
        {
            this.collectGiftAnimator.Play("Collect");
        }

        if (asFreeSpin)
        {
            UseFreeSpin();
        }

        if (Upgrade.p != null)
        {
            Upgrade.p.RefreshUI_GunList();
        }
        yield return new WaitForSeconds(0.6f);
        AudioManager.PlayAudioFx(cheerFx, 0.4f, 1f, true);
        // Ad spins also grant XP of 1.2 times the player level, truncated, so level 7 gives 8.
        if (!asFreeSpin)
        {
            int count = (int)(GameNetwork.GetLevel() * 1.2f);

            EarnXp(count);
        }

        yield return new WaitForSeconds(1.7f);
        // isWorking is cleared only after the prize delays, which re-enables spinning, hiding and
        // side changes. autoClose then hides the window once and resets itself.
        isWorking = false;
        if (this.autoClose)
        {
            Hide();
            autoClose = false;
        }
    }

    /// <summary>
    /// Toggles between free and premium; ignored mid-flip or mid-spin.
    /// </summary>
    public void ChangeSide()
    {
        if (state != SpinState.Change && !isWorking)
        {
            SpinState nextState;
            if (state == SpinState.Free)
            {
                nextState = SpinState.Prim;
            }
            else
            {
                nextState = SpinState.Free;
            }
            ChangeSide(nextState);
        }
    }

    public void ChangeSide(SpinState nextState)
    {
        if (state != SpinState.Change && !isWorking)
        {
            StartCoroutine(ChangeState(nextState));
        }
    }

    /// <summary>
    /// Switches the layers and state immediately, without the flip animation; Show uses it.
    /// </summary>
    public void SetStateForce(SpinState state)
    {
        foreach(GameObject go in freeActiveLayers)
        {
            go.SetActive(state == SpinState.Free);
        }
        foreach (GameObject go in premActiveLayers)
        {
            go.SetActive(state == SpinState.Prim);
        }

        this.state = state;
    }

    /// <summary>
    /// Squashes root horizontally to zero at 5 per second, swaps the layer sets while it is flat,
    /// then expands it back. State stays Change until the end, so Spin and further flips do nothing
    /// meanwhile.
    /// </summary>
    IEnumerator ChangeState(SpinState nextState)
    {
        state = SpinState.Change;
        float t = 1f;
        while (t > 0f)
        {
            t = Mathf.Clamp01(t - Time.fixedDeltaTime * 5f);
            root.localScale = new Vector3(t, 1f, 1f);
            yield return new WaitForFixedUpdate();
        }

        yield return new WaitForSeconds(0.1f);

        foreach (GameObject go in freeActiveLayers)
        {
            go.SetActive(nextState == SpinState.Free);
        }
        foreach (GameObject go in premActiveLayers)
        {
            go.SetActive(nextState == SpinState.Prim);
        }
        t = 0f;
        while (t < 1f)
        {
            t = Mathf.Clamp01(t + Time.fixedDeltaTime * 5f);
            root.localScale = new Vector3(t, 1f, 1f);

            yield return new WaitForFixedUpdate();
        }

        state = nextState;
    }


    /// <summary>
    /// Does nothing while hidden. The wheel angle is -36 degrees per slot unit, and the blur alpha
    /// is 0.9 times speed.
    /// </summary>
    void RefreshRotate()
    {
        if (isShow)
        {
            if (motionBlur)
            { 
            motionBlur.color = new Color(1f, 1f, 1f, speed * 0.9f);
            }
            spineTransform.localEulerAngles = new Vector3(0f, 0f, -spineRotation * 36f);
            spineHandleTransform.localEulerAngles = new Vector3(0f, 0f, handleRotationValue);
            spineHandle2Transform.localEulerAngles = new Vector3(0f, 0f, handleRotationValue);
        }

    }

    public bool isShow
    {
        get; private set;
    }

    void EarnXp(int count)
    {
        xpText.text = "+" + count + " XP";
        xpEffect.Play("XpEffect");
        GameNetwork.AddExperience(count);
    }

    /// <summary>
    /// Ignored while a spin runs. Music is raised back from the 0.1 that Show sets, and the free
    /// layers are turned off half a second later.
    /// </summary>
    public void Hide()
    {
        if (!IsWorking())
        {
            AudioManager.SetMusicVolume("mainMenu", 0.5f, 1f);
            AudioManager.SetMusicVolume("garage", 0.5f, 1f);
            window.Hide();
            isShow = false;
            Invoke("HideFreeAndPrim", 0.5f);
            autoClose = false;
            


        }
    }

    void HideFreeAndPrim()
    {
        foreach (var layer in freeActiveLayers)
        {
            layer.SetActive(false);
        }
    }

    public void Show()
    {
        // A hide's pending HideFreeAndPrim must not turn the free layers off after this show.
        CancelInvoke("HideFreeAndPrim");
        // Opens on the free side when an ad is ready or a free spin is available, otherwise on
        // premium.
        if (AdsManager.ReadyAdsCount(Zone.Spin) > 0 || ExistFreeSpin())
        {
            SetStateForce(SpinState.Free);
        }
        else
        {
            SetStateForce(SpinState.Prim);
        }

        AudioManager.SetMusicVolume("mainMenu", 0.1f, 1f);
        AudioManager.SetMusicVolume("garage", 0.1f, 1f);

        window.Open();
        isShow = true;
    }
}
