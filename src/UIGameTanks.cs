/*
 * Runs a carousel of tank models for browsing a TankData list, with up to three instances in left,
 * middle and right slots, each placed by setting its controller's xTimePos. SetTanks copies the
 * list and resets the index, and ShowSelectedTank then builds the slots around the chosen index
 * with a staggered entry. Next and Prev shift the slots by one, spawn the newly visible neighbour,
 * slide the others with delayed moves and retire the outgoing instance. Each new middle tank is
 * reported to Upgrade.p, and GetRenderTexture renders the carousel camera into a new texture.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIGameTanks : MonoBehaviour {

    public static UIGameTanks p;
    /// <summary>
    /// Spacing unit for the slots: neighbours sit at plus or minus distance/2 and arrivals start at
    /// plus or minus distance, so with 20 the slots are at -10, 0 and 10.
    /// </summary>
    public float distance = 20;
    private int currentIndex = 0;

    /// <summary>
    /// Starts far in the past so that the first Next or Prev passes the half-second throttle.
    /// </summary>
    private float lastChangeTime = -1000;
    private GameObject lastInstance;

    private bool isWorking = false;

    public Camera cam;
    public TankController leftTank;
    public TankController midTank;
    /// <summary>
    /// Right slot; it is null when no tank follows the middle one.
    /// </summary>
    public TankController rightRank;

    private List<TankData> tanks;
    private bool fromOpponent;

    private void Awake () {
        p = this;
        // The camera stays off until GetRenderTexture needs a frame.
        cam.enabled = false;
    }

    public void SetTanks ( List<TankData> tanks , bool fromOpponent ) {
        this.fromOpponent = fromOpponent;
        RemoveAll ();
        // Old instances are removed first, and the list is copied, so later changes to the
        // caller's list do not affect the carousel.
        this.tanks = tanks.ToList ();
        currentIndex = 0;
    }

    /// <summary>
    /// Sets the index without rebuilding the slots and without checking the range.
    /// </summary>
    public void SetCurrentIndex ( int currentIndex ) {
        this.currentIndex = currentIndex;
    }

    public bool HasNext () {
        return currentIndex < tanks.Count - 1;
    }

    public bool HasPrev () {
        return currentIndex > 0;
    }

    public void Next () {
        // A change is accepted at most once per 0.5 seconds of Time.time, so rapid input cannot
        // start overlapping slides.
        if ( HasNext () && Time.time - lastChangeTime > 0.5f ) {
            _Next ();
            lastChangeTime = Time.time;
        }
    }

    public void Prev () {
        if ( HasPrev () && Time.time - lastChangeTime > 0.5f ) {
            _Prev ();
            lastChangeTime = Time.time;
        }
    }
    
    public RenderTexture GetRenderTexture ( Vector2 resolution ) {
        return GetRenderTexture ( ( int ) resolution.x , ( int ) resolution.y );
    }

    /// <summary>
    /// Each call enables the camera, allocates a new colour-only RenderTexture, leaves it as the
    /// camera's target and renders one frame into it.
    /// </summary>
    public RenderTexture GetRenderTexture ( int width , int height ) {
        cam.enabled = true;
        RenderTexture rt = new RenderTexture ( width , height , 0 );
        // DontUnloadUnusedAsset keeps Resources.UnloadUnusedAssets from freeing the texture.
        rt.hideFlags = HideFlags.DontUnloadUnusedAsset;
        cam.targetTexture = rt;
        cam.Render ();
        return rt;
    }

    /// <summary>
    /// For example, with 5 tanks and index 1, the index becomes 2 and tanks[3] spawns at xTimePos
    /// 20 (distance 20). Every slot then moves left by 10, and the new right tank reaches 10 after
    /// 0.6 seconds.
    /// </summary>
    private void _Next () {
        currentIndex++;

        TankData data = null;
        TankController newTankController = null;
        // A new right tank is spawned only when an element exists after the new index; otherwise
        // the right slot becomes null.
        if ( currentIndex < tanks.Count - 1 ) {
            data = tanks [ currentIndex + 1 ];

            // The instance spawns at a fixed position under this transform, and its controller's
            // xTimePos then drives it into place.
            GameObject instance = Instantiate ( data.GetPerfab () , new Vector3 ( 100 , 4 , 0 ) , Quaternion.identity );
            instance.transform.parent = transform;
            TankController tc = instance.GetComponent < TankController > ();
            tc.xTimePos = distance;
            newTankController = tc;
            TankProperties tp = instance.GetComponent < TankProperties > ();
            // Opponent tanks take their properties from the TankData, while the player's own tanks
            // use the no-argument LoadProperties.
            if ( fromOpponent ) {
                tp.LoadProperties ( data );
            } else {
                tp.LoadProperties ();
            }
        }
        // Rotates the slots left: the old left tank leaves, and the new tank, possibly null, fills
        // the right slot.
        var outgoingTank = leftTank;
        leftTank = midTank;
        midTank = rightRank;
        rightRank = newTankController;

        if ( leftTank != null ) {
            // The delays of 0, 0.3 and 0.6 seconds make the slots slide one after another, from
            // left to right.
            StartCoroutine ( DelayMove ( leftTank, -distance / 2 , 0 ) );
        }

        if ( midTank != null ) {
            StartCoroutine ( DelayMove ( midTank, -distance / 2 , 0.3f )  );
        }

        if ( rightRank != null ) {
            StartCoroutine ( DelayMove ( rightRank, -distance / 2 , 0.6f )  );
        }

        if ( outgoingTank != null ) {
            // The outgoing tank moves a full distance further left, for example from -10 to -30
            // with distance 20.
            outgoingTank.xTimePos -= distance;
            StartCoroutine ( CustomTankDestroy ( outgoingTank ) );
        }
       
        // The Upgrade screen receives the new middle tank together with the data at the new index.
        OnChangeTank(midTank.gameObject, tanks [ currentIndex ]);
    }

    private void _Prev () {
        currentIndex--;

        TankData data = null;
        TankController newTankController = null;
        // A new left tank is spawned only when an element exists before the new index.
        if ( currentIndex - 1 >= 0 ) {

            data = tanks [ currentIndex - 1 ];

            GameObject instance = Instantiate ( data.GetPerfab () , new Vector3 ( 100 , 4 , 0 ) , Quaternion.identity );
            instance.transform.parent = transform;
            TankController tc = instance.GetComponent < TankController > ();
            // The arrival starts a full distance to the left and is brought to -distance/2 by the
            // delayed move.
            tc.xTimePos = -distance;
            newTankController = tc;
            TankProperties tp = instance.GetComponent < TankProperties > ();
            if ( fromOpponent ) {
                tp.LoadProperties ( data );
            } else {
                tp.LoadProperties ();
            }
        }

        // Rotates the slots right: the old right tank leaves, and the new tank, possibly null,
        // fills the left slot.
        var outgoingTank = rightRank;
        rightRank = midTank;
        midTank = leftTank;
        leftTank = newTankController;

        if ( rightRank != null ) {
            StartCoroutine ( DelayMove ( rightRank, distance / 2 , 0 ) );
        }

        if ( midTank != null ) {
            StartCoroutine ( DelayMove ( midTank, distance / 2 , 0.3f )  );
        }

        if ( leftTank != null ) {
            StartCoroutine ( DelayMove ( leftTank, distance / 2 , 0.6f )  );
        }
        
        if ( outgoingTank != null ) {
            // The outgoing right tank moves distance/2 further right, for example from 10 to 20,
            // which is far enough to end CustomTankDestroy's wait.
            outgoingTank.xTimePos += distance / 2;
            StartCoroutine ( CustomTankDestroy ( outgoingTank ) );
        }
        
        OnChangeTank(midTank.gameObject, tanks [ currentIndex ]);
    }

    /// <summary>
    /// Removes a retired tank once its actual x position is at least distance from zero, checked
    /// each frame. A destroy with a 5-second delay is scheduled first, so the tank still goes if it
    /// never gets that far, and the null checks cover a tank that is already gone.
    /// </summary>
    private IEnumerator CustomTankDestroy(TankController tc ) {
        if ( tc != null ) {
            Destroy ( tc.gameObject , 5 );
            // Waits one frame before the position checks start.
            yield return true;
            while( tc != null && Mathf.Abs ( tc.GetTank().GetXPos() ) < distance ) {
                yield return true;
            }
            if ( tc != null ) {
                Destroy ( tc.gameObject );
            }
        }
    }

    /// <summary>
    /// Adds deltaMove to the target position after delay seconds, and does nothing if the tank was
    /// destroyed in the meantime.
    /// </summary>
    private IEnumerator DelayMove ( TankController tc , float deltaMove , float delay ) {
        yield return new WaitForSeconds ( delay );
        if ( tc != null ) {
            tc.xTimePos += deltaMove;
        }
    }

    /// <summary>
    /// Rebuilds all three slots around currentIndex and plays a staggered entry: each tank starts 7
    /// units left of its slot, then the right tank returns after 0.2 seconds, the middle after 0.4
    /// and the left after 0.8.
    /// </summary>
    private IEnumerator _EnterEffect () {
        // Resetting the change time blocks Next and Prev for 0.5 seconds while the entry plays.
        lastChangeTime = Time.time;

       
        RemoveAll ();

        if ( currentIndex - 1 >= 0 ) {
            TankData data = tanks [ currentIndex - 1 ];

            GameObject instance = Instantiate ( data.GetPerfab () , new Vector3 ( 100 , 4 , 0 ) , Quaternion.identity );
            instance.transform.parent = transform;
            TankController tc = instance.GetComponent < TankController > ();
            tc.xTimePos = -distance / 2;
            leftTank = tc;
            TankProperties tp = instance.GetComponent < TankProperties > ();
            if ( fromOpponent ) {
                tp.LoadProperties ( data );
            } else {
                tp.LoadProperties ();
            }
        }

        {
            // The middle slot is always built, so currentIndex must be inside the list.
            TankData data = tanks [ currentIndex ];

            GameObject instance = Instantiate ( data.GetPerfab () , new Vector3 ( 100 , 4 , 0 ) , Quaternion.identity );
            instance.transform.parent = transform;
            TankController tc = instance.GetComponent < TankController > ();
            tc.xTimePos = 0;
            midTank = tc;

            OnChangeTank ( instance , data );

            TankProperties tp = instance.GetComponent < TankProperties > ();
            if ( fromOpponent ) {
                tp.LoadProperties ( data );
            } else {
                tp.LoadProperties ();
            }
        }

        if ( currentIndex + 1 <= tanks.Count - 1 ) {
            TankData data = tanks [ currentIndex + 1 ];

            GameObject instance = Instantiate ( data.GetPerfab () , new Vector3 ( 100 , 4 , 0 ) , Quaternion.identity );
            instance.transform.parent = transform;
            TankController tc = instance.GetComponent < TankController > ();
            tc.xTimePos = distance / 2;
            rightRank = tc;
            TankProperties tp = instance.GetComponent < TankProperties > ();
            if ( fromOpponent ) {
                tp.LoadProperties ( data );
            } else {
                tp.LoadProperties ();
            }
        }
        // Entry offset; for example, with distance 20 the right tank starts at 3 and returns to
        // 10.
        float deltaMove = 7f;
        if ( rightRank != null ) {
            rightRank.xTimePos = distance / 2 - deltaMove;
        }

        if ( midTank != null ) {
            midTank.xTimePos = 0 - deltaMove;
        }

        if ( leftTank != null ) {
            leftTank.xTimePos = -distance / 2 - deltaMove;
        }

        yield return new WaitForSeconds ( 0.2f );

        if ( rightRank != null ) {
            rightRank.xTimePos = distance / 2;
        }

        if ( midTank != null ) {

            yield return new WaitForSeconds ( 0.2f );
            midTank.xTimePos = 0;
        }

        if ( leftTank != null ) {
            yield return new WaitForSeconds ( 0.4f );
            leftTank.xTimePos = -distance / 2;
        }
    }

    /// <summary>
    /// Static so that other screens can clear the carousel through p, and it does nothing when no
    /// instance exists.
    /// </summary>
    public static void RemoveAll () {
        if ( p != null ) {
            if ( p.leftTank != null ) {
                Destroy(p.leftTank.gameObject);
            }
            if ( p.midTank != null ) {
                Destroy(p.midTank.gameObject);
            }
            if ( p.rightRank != null ) {
                Destroy(p.rightRank.gameObject);
            }
        }
    }

    private void OnChangeTank ( GameObject go , TankData data ) {
        if ( Upgrade.p ) {
            Upgrade.p.OnChangeTank ( go , data );
        }
    }

    public int GetCurrent () {
        return currentIndex;
    }

    public void Refresh () {
    }

    public GameObject GetCurrentTank () {
        // Returns null when no middle tank is shown, including when it has been destroyed.
        if ( midTank == null ) {
            return null;
        }
        return midTank.gameObject;
    }

    public void ShowSelectedTank () {
        // Finds the stored current tank id in TankManager's unlock-sorted list, not in the list
        // given to SetTanks.
        currentIndex = TankManager.GetIndexById ( TankManager.instance.tanks_sortByUnlock, GameNetwork.GetOnlinePrefsInteger ( "CurrentTankId" , 0 ) );
        StartCoroutine ( _EnterEffect () );
    }

    public void ShowSelectedTank ( int id ) {
        // If the id occurs more than once the last match wins, and if none matches currentIndex
        // keeps its previous value.
        for ( int i = 0 ; i < tanks.Count ; i++ ) {
            if ( tanks [ i ].id == id ) {
                currentIndex = i;
            }
        }

        StartCoroutine ( _EnterEffect () );
    }
}
