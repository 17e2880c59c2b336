/*
 * Tracks an actor's health and keeps a static registry of live actors. Awake registers each actor
 * and OnDestroy unregisters it, each calling a virtual hook that subclasses can override.
 * DeltaDamage applies damage or healing, broadcasts it with SendMessage and flags death once.
 */
using System.Collections.Generic;
using UnityEngine;

public class Actor : MonoBehaviour {
    public bool isDeath;
    public string actorName;
    public ActorType actorType;
    SFloat _health = new SFloat();

    [Range(0, 6)]
    public float circleSize = 1;
    public float health {
        get { return _health.value; }
        set {
            _health.value = value;
        }
    }

    /// <summary>
    /// Shared by all actors; GetActors returns this same list, so callers see later additions and
    /// removals.
    /// </summary>
    public static List<Actor> actorsList = new List<Actor>();
    void Awake() {
        actorsList.Add(this);
        // The hook runs after registration, so a subclass already finds itself in actorsList.
        ActorAwake();
    }
    void OnDestroy() {
        ActorOnDestroy();
        actorsList.Remove(this);
    }
    public virtual void ActorAwake() {

    }
    public virtual void ActorOnDestroy() {

    }

    /// <summary>
    /// Negative delta is damage and positive delta is healing; zero returns at once with no
    /// messages sent.
    /// </summary>
    public void DeltaDamage(float delta, bool showInUI = true) {
        if(delta == 0) { return; }
        health += delta;
        if (delta < 0) {
            // Receivers get the negative delta divided by Match.GetMatchCoins().
            SendMessage("OnDamaged", delta / Match.GetMatchCoins(), SendMessageOptions.DontRequireReceiver);
        }

        if (delta < 0 && showInUI) {
            // The cast truncates toward zero, so a delta of -3.7 shows as -3.
            UI_DamageNumberManager.Make(transform, (int)delta);
        }

        // Death needs health strictly below zero, so exactly 0 leaves the actor alive; isDeath
        // makes OnDeath fire only once.
        if (health < 0 && !isDeath) {
            isDeath = true;
            SendMessage("OnDeath", SendMessageOptions.DontRequireReceiver);
        }
    }

    public static List<Actor> GetActors() {
        return actorsList;
    }
}
