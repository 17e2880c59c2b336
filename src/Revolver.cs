/*
 * Drives a ring of slots spaced 45 degrees apart that the player spins by dragging. OnDragBegin
 * resets the roll. OnDrag sets InDrag and builds up rollDelta while Update turns the ring straight
 * from mouse motion, and OnDragEnd switches to InRoll. Update then calls Rolling each frame, which
 * coasts on the decaying rollDelta, fixes a snap angle once, and leaves LerpSpring to ease onto
 * it, play the end curve, open the selected slot and show its label before setting Stop.
 * ChekAmmoAvalabel separately enables or disables slots from loaded ammo, tank health and match
 * type.
 */
using UnityEngine;

public class Revolver : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it holds whichever Revolver woke last.
    /// </summary>
    public static Revolver instance;

    [HideInInspector]
    public int value = 0;

    public int slotValue;

    public ShowLableType lableType = ShowLableType.ShowWhenSelect;

    /// <summary>
    /// When true, OnDrag replaces rollDelta instead of adding to it, and OnDragBegin keeps the
    /// computed snap angle, so the ring settles on the same slot again.
    /// </summary>
    public bool lockOnCurrentSlot;
    /// <summary>
    /// Lets OnChanged fire once per roll; OnDragBegin and GoToSlot clear it.
    /// </summary>
    public bool revolverChanged;

    public AudioClip rollSound;
    /// <summary>
    /// Minimum gap in seconds between roll ticks, checked against nextTimeAudioPlaying.
    /// </summary>
    float audioPlayRate = 0.1f;
    float nextTimeAudioPlaying;


    /// <summary>
    /// Sampled over endTimer from 0 to 1; the value times rollDirection is added to the snap angle
    /// as an offset.
    /// </summary>
    public AnimationCurve endEffectCurve;
    public Slot[] slots;
    public Slot selectedSlot;

    public bool active = true;

    public bool popUp = true;
    [Range(1, 50)]
    public int popUpSpeed = 12;
    public float popUpDelay = 0.3f;
    /// <summary>
    /// Added to the angle-derived slot index in calculatIndexOffset, shifting which slot counts as
    /// selected.
    /// </summary>
    public int offsetSelect;

    [Range(0, 1f)]
    public float sensitivity = 1f;

    [Range(0, 30f)]
    public float stopSpeed = 2f;

    [Range(1, 20f)]
    public float endLerpSpeed = 4f;
    /// <summary>
    /// Seconds since the ring reached its snap angle, clamped to 1; drives endEffectCurve, the
    /// pop-up delay and the label.
    /// </summary>
    float endTimer;


    public RevolverState state = RevolverState.Stop;

    private float destinationAngle;

    private RectTransform revolver;

    /// <summary>
    /// Degrees turned per frame while coasting; Rolling coasts only while its magnitude exceeds
    /// 0.4.
    /// </summary>
    private float rollDelta;

    /// <summary>
    /// Sign of rollDelta, so 1 or -1, as Mathf.Sign gives 1 for zero; steers the extra snap step
    /// and the curve offset.
    /// </summary>
    private int rollDirection;

    /// <summary>
    /// True once the snap angle for the current roll is fixed; GoToSlot sets it along with its own
    /// angle.
    /// </summary>
    private bool calculateDone;

    private CanvasGroup canvasGroup;

    /// <summary>
    /// Last 45-degree step seen by Update, so the roll sound ticks once per step.
    /// </summary>
    private int lastIndex;

    /// <summary>
    /// While false, ChekAmmoAvalabel only loads the inventory and returns.
    /// </summary>
    private bool inventoryLoaded;
    private float startDragTime;

    public enum RevolverState
    {
        Done,
        InRoll,
        InDrag,
        Stop,
    }

    public enum ShowLableType
    {
        AlwaysHide = 1,
        AlwaysShow = 2,
        ShowWhenSelect = 3,
    }
    /// <summary>
    /// Per-axis sign of the pointer's offset from the ring's pivot, e.g. (1, -1) right of and below
    /// the centre; a zero offset counts as positive.
    /// </summary>
    Vector2 dragDirection
    {
        get
        {
            Vector2 direction = Input.mousePosition - transform.position;

            direction = new Vector2(Mathf.Sign(direction.x), Mathf.Sign(direction.y));

            return direction;
        }
    }
    /// <summary>
    /// Horizontal mouse motion counts by the pointer's vertical side and vertical motion by its
    /// negated horizontal side. Above the centre moving right gives x +1, and right of it moving
    /// down gives y +1, so a positive sum means clockwise travel.
    /// </summary>
    Vector2 dragDelta
    {
        get
        {
            float xInput = Input.GetAxis("Mouse X") * dragDirection.y;

            float yInput = Input.GetAxis("Mouse Y") * -dragDirection.x;

            return new Vector2(xInput, yInput);
        }
    }
    private void Awake()
    {
        instance = this;

        // May be null; Active checks it before use.
        canvasGroup = GetComponent<CanvasGroup>();
    }

    // Use this for initialization
    private void Start()
    {
        // Slots get their ammo before slot 0 is selected and availability is checked, and
        // CloseAllSlot clears timers and labels before any roll starts.
        revolver = GetComponent<RectTransform>();

        destinationAngle = revolver.eulerAngles.z;

        HideAllLable();

        GetInventoeyContetnt();

        selectedSlot = slots[0];

        CloseAllSlot();

        // Without a GameNetwork, the ring starts a roll to slot 1 at 45 degrees.
        if (GameNetwork.instance == null) {
            GoToSlot(1);
        }
        ChekAmmoAvalabel();
    }

    public void ChekAmmoAvalabel()
    {
        if (inventoryLoaded == false) {
            GetInventoeyContetnt();
            return;
        }
        if (GameReferee.P != null) {
            // Health as a percentage of the league coin value; offline, the tank whose side has
            // the turn replaces the owner's tank.
            float playerHealthPercent = GameReferee.P.GetOwnerTank().health / Match.GetLeagueCoins() * 100;
            if (Match.GetMatchType() == MatchType.Offline) {
                if (GameReferee.P.turn == SessionPosition.Left) {
                    playerHealthPercent = GameReferee.P.GetLeftTank().GetTank().health / Match.GetLeagueCoins() * 100;
                } else {
                    playerHealthPercent = GameReferee.P.GetRightTank().GetTank().health / Match.GetLeagueCoins() * 100;
                }
            }

            foreach (Slot slot in slots) {
                if (slot.ammo == null) {
                    slot.active = false;
                    continue;
                }

                // Changable ammo stays usable only while that percentage is at least its damage
                // value.
                if (slot.ammo.ammoType == AmmoType.Changable) {

                    if (playerHealthPercent < slot.ammo.damage) {
                        slot.Active = false;
                    } else {
                        slot.Active = true;
                    }
                } else if (slot.ammo.ammoType == AmmoType.SuperPower) {
                    if (Match.GetMatchType() == MatchType.Offline) {
                        slot.Active = false;
                    } else if (slot.ammo.count > 0 && slot.useCount < 1) {
                        slot.Active = true;
                    } else {
                        slot.Active = false;
                    }
                }
            }
        }

        // Repeats the super-power rule outside the referee check so it also applies when
        // GameReferee.P is null.
        foreach (Slot slot in slots) {
            if (slot.ammo != null) {
                if (slot.ammo.ammoType == AmmoType.SuperPower) {
                    if (Match.GetMatchType() == MatchType.Offline) {
                        slot.Active = false;
                    } else if (slot.ammo.count > 0 && slot.useCount < 1) {
                        slot.Active = true;
                    } else {
                        slot.Active = false;
                    }
                }
            }

        }
    }

    /// <summary>
    /// Fixed slot layout; index 0 holds light, 7 medium and 6 heavy projectiles.
    /// </summary>
    public void GetInventoeyContetnt()
    {
        SetSlotAmmo(1, Inventory.freeProjectile);
        SetSlotAmmo(2, Inventory.drillProjectile);
        SetSlotAmmo(3, Inventory.shiled);
        SetSlotAmmo(4, Inventory.drone);
        SetSlotAmmo(5, Inventory.airForce);
        SetSlotAmmo(0, Inventory.lightProjectile);
        SetSlotAmmo(7, Inventory.mediumProjectile);
        SetSlotAmmo(6, Inventory.heavyProjectile);
        inventoryLoaded = true;
    }

    /// <summary>
    /// Skips out-of-range indices and null slots, so a shorter slot array drops the later ammo.
    /// </summary>
    void SetSlotAmmo(int index, Ammo ammo)
    {
        if (index >= slots.Length)
            return;

        if (slots[index] != null)
            slots[index].SetAmmo(ammo);
    }

    /// <summary>
    /// At most one tick every audioPlayRate seconds, at volume 0.3 with pitch jittered between 0.95
    /// and 1.05.
    /// </summary>
    public void PlayRoolAudio()
    {
        if (nextTimeAudioPlaying > Time.time)
            return;

        AudioManager.PlayAudioFx(rollSound, 0.3f, Random.Range(0.95f, 1.05f), true);
        nextTimeAudioPlaying = Time.time + audioPlayRate;
    }
    // Update is called once per frame
    private void Update()
    {
        // Changes each time the ring crosses a half-step boundary, e.g. from 2 to 3 at 112.5
        // degrees.
        var closetIndex = Mathf.RoundToInt(revolver.eulerAngles.z / 45);

        if (closetIndex != lastIndex)
        {
            PlayRoolAudio();

            lastIndex = closetIndex;
        }

        // While dragging, the ring follows the mouse at 6 degrees per unit of dragDelta and
        // rollDelta only builds up for the release.
        if (state != RevolverState.InDrag)
            Rolling();

        else if (state == RevolverState.InDrag)

            revolver.Rotate(Vector3.forward, -(dragDelta.x + dragDelta.y) * 6);
    }

    public void Rolling()
    {
        var stillCoasting = Mathf.Abs(rollDelta) > 0.4f;

        if (stillCoasting)
        {
            // Shrinks by a stopSpeed times deltaTime share each frame; 10 at stopSpeed 2 and 0.016
            // s becomes about 9.68.
            rollDelta = Mathf.LerpAngle(rollDelta, 0, Time.deltaTime * this.stopSpeed);
            revolver.Rotate(Vector3.forward, rollDelta);
        }
        else
        {
            // Fixed once per roll so the target doesn't drift while the ring eases onto it.
            if (!calculateDone)
            {
                // Fractional position within the current step; only 0.98 or more rounds to 1
                // below.
                var modOfRoll = (revolver.eulerAngles.z / 45) % 1f;
                if (modOfRoll > 0.98)
                {
                    modOfRoll = 1;
                } else if (modOfRoll < 0.98)
                {
                    modOfRoll = 0;
                }

                // Rounds to the nearest step and, near the top of a step, adds one more in
                // rollDirection. At 100 degrees the fraction is 0.22, giving 90; at 134.2 it is
                // 0.98, giving 135 plus 45, so 180 forward or 90 backward.
                destinationAngle = (Mathf.Round(revolver.eulerAngles.z / 45) * 45) + (45 * Mathf.Round(modOfRoll) * rollDirection);

                calculateDone = true;
            }

            var eulerAngels = revolver.eulerAngles;

            // eulerAngles returns a copy, so the whole vector is written back.
            eulerAngels.z = LerpSpring(revolver.eulerAngles.z, destinationAngle);

            revolver.eulerAngles = eulerAngels;
        }
    }

    /// <summary>
    /// Returns the angle for this frame; selectedSlot follows the curve-offset target rather than
    /// the current angle.
    /// </summary>
    public float LerpSpring(float current,float target)
    {
        var end = target + (endEffectCurve.Evaluate(endTimer) * rollDirection);

        selectedSlot = GetSlotFromAngel(end);

        if (revolverChanged == false)
        {
            OnChanged();

            revolverChanged = true;
        }

        // Eases toward the target while more than 1.5 degrees off (the short way round, so a target
        // past 360 is reached too) and still rolling; after that endTimer plays the curve for up
        // to one second.
        var farFromTarget = Mathf.Abs(Mathf.DeltaAngle(current, target)) > 1.5f;

        if (farFromTarget && rollDelta != 0)
        {
            end = Mathf.LerpAngle(current, target, Time.deltaTime * endLerpSpeed);
        }
        else
        {
            // Zeroing rollDelta keeps the easing branch off until a new drag or GoToSlot.
            rollDelta = 0;

            endTimer += Time.deltaTime;

            // The clamp lets endTimer land exactly on 1, which the label check compares against.
            endTimer = Mathf.Min(endTimer, 1f);

            end = target + (endEffectCurve.Evaluate(endTimer) * rollDirection);

            // open slot
            if (endTimer > popUpDelay && popUp && state != RevolverState.Stop)
                 selectedSlot.Open(popUpSpeed);

            //show lable
            if (endTimer == 1f && (state != RevolverState.Stop && state!= RevolverState.Done))
            {
                // Reached only from InRoll, as Rolling never runs in InDrag; setting Stop makes it
                // happen once per roll.
                ShowLable();

                state = RevolverState.Stop;
            }
        }

        return end;
    }
    public Slot GetSlotFromAngel(float angle)
    {
        // Integer step: 45 for eight slots. Indices of Length or more wrap round, e.g. 350 degrees
        // gives 8, then 0, and 405 gives 9, then 1.
        int slotAngle = 360 / slots.Length;

        var closetIndex = Mathf.RoundToInt(angle / slotAngle);
        if (closetIndex >= slots.Length)
            closetIndex %= slots.Length;
                
        // Applied after the wrap so offsetSelect shifts an index already in range.
        closetIndex = calculatIndexOffset(closetIndex, slots.Length);

        return slots[closetIndex];
    }

    /// <summary>
    /// One wrap only, so offsetSelect must lie within plus or minus maxIndex; with 8 slots, 7 plus
    /// 2 gives 1 and 0 minus 3 gives 5.
    /// </summary>
    public int calculatIndexOffset(int index, int maxIndex) {
        int newIndex = index;
        if(offsetSelect == 0)
            return newIndex;

        newIndex = index + offsetSelect;

        if (newIndex < 0) {
            newIndex = maxIndex + newIndex;
        } else if (newIndex >= maxIndex) {
            newIndex = newIndex - maxIndex;
        }

        return newIndex;
    }
    /// <summary>
    /// Outside AlwaysShow, only the selected slot's label changes; the others keep their state,
    /// e.g. as hidden by OnDragBegin.
    /// </summary>
    public void ShowLable()
    {
        if (lableType == ShowLableType.AlwaysShow)
        {
            foreach (var slot in slots)
            {
                if (slot && slot.lable)
                    slot.lable.enabled = true;
            }
            return;
        }

        if (selectedSlot == null)
        {
            HideAllLable();
            return;
        }

        if (lableType == ShowLableType.AlwaysHide)
        {
            selectedSlot.lable.enabled = false;

            return;
        }

        if (lableType == ShowLableType.ShowWhenSelect)
        {

            selectedSlot.lable.enabled = true;

            return;
        }
    }

    public void HideAllLable()
    {
        // In AlwaysShow mode hiding turns into showing, so labels stay lit.
        if (lableType == ShowLableType.AlwaysShow)
        {
            ShowLable();

            return;
        }

        else
        {
            foreach (var slot in slots)
            {
                slot.lable.enabled = false;
            }
        }
    }

    /// <summary>
    /// Closes slots at once, hides labels, clears timers and revolverChanged so OnChanged fires
    /// again.
    /// </summary>
    public void OnDragBegin()
    {
        // OnDragEnd compares against this to tell slow drags from quick flicks.
        startDragTime = Time.time;
        if (lockOnCurrentSlot == false)
            calculateDone = false;

        foreach (var slot in slots)
        {
            slot.ForceClose();
        }

        HideAllLable();

        endTimer = 0;
        rollDelta = 0;

        revolverChanged = false;
    }

    public void OpenLastSlot()
    {
        // Refreshes availability before the selected slot reopens.
        ChekAmmoAvalabel();
        if (selectedSlot != null)
        {
            selectedSlot.Open(popUpSpeed);
        }
    }

    public void CloseAllSlot()
    {
        endTimer = 0;
        rollDelta = 0;

        foreach (var slot in slots)
        {
            if (slot != null)
                slot.Close();
        }

        HideAllLable();
    }

    public void OnDrag()
    {
        state = RevolverState.InDrag;
        if (lockOnCurrentSlot == false)
        {
            // Unlocked drags add each frame's motion, sign flipped to match Update's rotation, so
            // release coasts in the drag direction; locked drags keep only the latest frame.
            rollDelta -= (dragDelta.x + dragDelta.y) * sensitivity;
        }
        else
        {
            rollDelta = ((dragDelta.x + dragDelta.y) * sensitivity);
        }
        rollDirection = (int)Mathf.Sign(rollDelta);
    }
    
    public void OnDragEnd()
    {
        // Drags over half a second keep at most 1 degree per frame; a 0.3 s flick leaves e.g. 12
        // untouched.
        if (Time.time - startDragTime > 0.5f) {
            rollDelta = Mathf.Min(Mathf.Max(rollDelta, -1), 1);
        }
        state = RevolverState.InRoll;
    }

    public void MoveInHierarchy(int delta)
    {
        var index = transform.GetSiblingIndex();

        transform.SetSiblingIndex(index + delta);
    }

    public string GetName(int slotId)
    {
        // Wraps by 8, so id 10 names slot 2.
        return slots[slotId % 8].name;
    }

    public void SetValue(int val)
    {
        value = val;
        if (selectedSlot != null) {
            slotValue = selectedSlot.value;
        }
    }

    public int GetValue()
    {
        // Done stops LerpSpring from showing the label or setting Stop, though the pop-up can
        // still fire.
        state = RevolverState.Done;

        return value;
    }

    public Ammo GetCurrentAmmo() {
        if (selectedSlot != null) {
            return selectedSlot.ammo;
        }

        return null;
    }
    public Slot GetCurrentSlot()
    {
        if (selectedSlot != null)
        {
            return selectedSlot;
        }

        return null;
    }


    /// <summary>
    /// Rolls to index times 45 degrees, e.g. 3 gives 135. calculateDone keeps Rolling on this
    /// angle, and rollDelta 0.6 coasts briefly above 0.4 before LerpSpring eases in, with
    /// rollDirection 1.
    /// </summary>
    public void GoToSlot(int index)
    {
        if (index >= 8)
            index = 0;

        revolverChanged = false;
        destinationAngle = (index * 45);
        calculateDone = true;
        state = RevolverState.InRoll;

        rollDelta = 0.6f;
        endTimer = 0;

        rollDirection = (int)Mathf.Sign(rollDelta);
        foreach (var slot in slots)
        {
            slot.ForceClose();
        }
    }

    public void OnChanged()
    {
        if (UIManager.P)
        {
            UIManager.P.OnRevolverChange();
        }
    }

    public void Active(bool value) {
        active = value;
        if (canvasGroup != null) {
            // An inactive ring stops blocking raycasts, so it ignores pointer input.
            canvasGroup.blocksRaycasts = active;
        }
    }
}
