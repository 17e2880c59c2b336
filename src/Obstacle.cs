/*
 * Keeps GameReferee's obstacle list in step with which obstacles are enabled. Hide plays the
 * Animator state named by hideAnimEffect, and Event_Destroy removes the object, which disables it
 * and so takes it off the list.
 */
using System.Collections.Generic;
using UnityEngine;


public class Obstacle : UpgradableItem
{

    public Transform aPoint;
    public Transform bPoint;

    public int turnLife = -1;
    public int turnCounter { get; set; }
    public string hideAnimEffect;

    public Tank owner { get; set; }

    //-------- //

    void OnEnable()
    {
        GameReferee.P.obstacles.Add(this);
    }

    void OnDisable()
    {
        GameReferee.P.obstacles.Remove(this);
    }

    public void Hide()
    {
        var anim = GetComponent<Animator>();
        // Without an Animator, Hide does nothing.
        if (anim)
            anim.Play(this.hideAnimEffect);
    }

    public void Event_Destroy()
    {
        Destroy(gameObject);
    }

}
