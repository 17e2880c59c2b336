/*
 * Runs dialogue tutorials with an on-screen actor and forwards interactive tutorial parts to an
 * IntractTutorial component. On each scene load, Hide(true) ends a current tap-to-exit tutorial,
 * and OnLoadLevel queues every tutorial whose missionType is LoadLevel and whose saved flag is
 * unset. Update then starts queued tutorials one at a time, only while none is current and the
 * animator is in its "Def" state. End clears the current one, saves its flag if savable and hides
 * the actor. Static members reach the scene object through instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class TutorialManager : MonoBehaviour
{
    [System.Serializable]
    public class GroupTutorial
    {
        /// <summary>
        /// Compared against tutorialTag by GetTutorialWithKey; OnAction ignores it.
        /// </summary>
        public string tag;
        public List<TutorialClass> items;
    }
    public enum ExitCondition
    {
        None,
        TapToScreen,
        SwipeRight,
        SwipeLeft
    }
    [System.Serializable]
    public class TutorialClass
    {
        public string text_en;
        public string key;
        public TutorialPosition position;
        public TutorialActor actor;
        public MissionType missionType;
        public ExitCondition exitCondition;
        public bool ExitWithTapToScreen;
        public GameObject gameObject;
        public bool savable;

        public bool fullRageDistance = true;

        /// <summary>
        /// Set only by End and never reset, so IsEnded stays true from then on.
        /// </summary>
        bool isEnded = false;

        /// <summary>
        /// Reads the flag saved under "tut_" + key; End writes it only when savable is set, so a
        /// non-savable tutorial is queued again on every matching action.
        /// </summary>
        public bool IsDown()
        {
            return GameNetwork.GetOnlinePrefsBoolean("tut_" + key, false);
        }
        /// <summary>
        /// Becomes the current tutorial, which stops Update from starting another until End runs.
        /// The trigger image is enabled only when some exit condition is set. Returns the
        /// tutorial's own object once activated, or null when none is assigned.
        /// </summary>
        public GameObject Start()
        {
            GameObject shownObject = null;

            currentTut = this;
            if (ExitWithTapToScreen || exitCondition != ExitCondition.None)
                instance.trigger.enabled = true;
            else
                instance.trigger.enabled = false;
            if (gameObject)
            {
                gameObject.SetActive(true);
                shownObject = gameObject;
            }

            ShowActor(text_en, position, actor);
            
            return shownObject;
        }

        /// <summary>
        /// Ends regardless of the exit condition; Hide checks that condition before calling it.
        /// </summary>
        public void End()
        {
            if (savable)
                GameNetwork.SetOnlinePrefsBool("tut_" + key, true);

            isEnded = true;
            currentTut = null;
            instance.trigger.enabled = false;
            if (instance.animator != null)
            {
                instance.animator.SetBool("show", false);
            }
            if (gameObject)
                gameObject.SetActive(false);
            
        }

        public bool IsEnded()
        {
            return isEnded;
        }
    }
    public enum TutorialPosition { LeftToRight = 0, RightToLeft = 1 };
    public enum TutorialActor { None = 0, Actor1 = 1, Actor2 = 2, Inhibit };

    /// <summary>
    /// Set by StartFirstTutorial or StartSecondTutorial; GetTutorialWithKey only returns items from
    /// the group whose tag equals it.
    /// </summary>
    public static string tutorialTag { get; private set; }

    /// <summary>
    /// When set, OnAction queues nothing.
    /// </summary>
    public bool inhibit;

    public RectTransform touchBlocker;
    public IntractTutorial intractTutorial;

    [Space(100)]
    public Image trigger;
    public RectTransform root_tranform;
    public TextMeshProUGUI dialogue_text;
    Animator animator;

    public GameObject assistant1, assistant2;


    /// <summary>
    /// Time.time of the last ShowActor call with a visible actor; Hide uses it to ignore taps
    /// during the first 1.5 seconds.
    /// </summary>
    float showTime;
    

    public List<GroupTutorial> groups = new List<GroupTutorial>();

    private void Start()
    {
        SceneManager.sceneLoaded += SceneManager_sceneLoaded;
    }
    /// <summary>
    /// Hide is forced so that a tap-to-exit tutorial left from the previous scene ends before the
    /// new scene's LoadLevel tutorials are queued.
    /// </summary>
    private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
    {
        Hide(true);
        OnLoadLevel();
    }

    /// <summary>
    /// Inhibit returns with nothing changed, and None hides both assistants without touching the
    /// animator or the text. Any other actor starts the show animation, sets the x scale of the
    /// root and the text to -1 for LeftToRight or 1 for RightToLeft, and shows assistant1 for
    /// Actor1 or assistant2 for every other value.
    /// </summary>
    public static void ShowActor(string dialog , TutorialPosition actorPosition, TutorialActor actor)
    {
        if (actor == TutorialActor.Inhibit) return;
        if (actor != TutorialActor.None)
        {
            instance.showTime = Time.time;
            if (instance.animator != null)
            {
                instance.animator.SetBool("show", true);
            }

            if (instance.root_tranform)
            {
                instance.root_tranform.localScale = new Vector3((actorPosition == TutorialPosition.LeftToRight) ? -1 : 1, 1, 1);
            }
            if (instance.dialogue_text)
            {
                instance.dialogue_text.rectTransform.localScale = new Vector3((actorPosition == TutorialPosition.LeftToRight) ? -1 : 1, 1, 1);
                instance.dialogue_text.SetText(dialog);
            }

            if (actor == TutorialActor.Actor1)
            {
                if (instance.assistant1)
                    instance.assistant1.SetActive(true);
                if (instance.assistant2)
                    instance.assistant2.SetActive(false);
            }
            else
            {
                if (instance.assistant1)
                    instance.assistant1.SetActive(false);
                if (instance.assistant2)
                    instance.assistant2.SetActive(true);
            }
        }
        else
        {
            if (instance.assistant1)
                instance.assistant1.SetActive(false);
            if (instance.assistant2)
                instance.assistant2.SetActive(false);
        }
    }
    public static void HideActor()
    {
        if (instance.animator != null)
        {
            instance.animator.SetBool("show", false);
        }
    }

    public static bool IsDoneFirstTutorial()
    {
        return GameNetwork.GetOnlinePrefsBoolean("firstTutorial", false);
    }

    public static bool IsDoneSecondTutorial()
    {
        return GameNetwork.GetOnlinePrefsBoolean("secondTutorial", false);
    }

    public static void StartFirstTutorial()
    {
        Match.MakeTraining();
        tutorialTag = "FirstTutorial";
    }
    public static void StartSecondTutorial()
    {
        Match.MakeTraining();
        tutorialTag = "SecondTutorial";
    }
    public AudioClip actorEnterAudioFx;
    public AudioClip actorExitAudioFx;
    public AudioClip dialugeAudioFx;
    /// <summary>
    /// Each of these three plays its own clip through AudioManager with the same arguments.
    /// </summary>
    public void anim_ActorEnter()
    {
        AudioManager.PlayAudioFx(actorEnterAudioFx, 0.6f, 1f, true, 0f);
    }
    public void anim_DialugeFx()
    {
        AudioManager.PlayAudioFx(dialugeAudioFx, 0.6f, 1f, true, 0f);
    }
    public void exit_ActorEnter()
    {
        AudioManager.PlayAudioFx(actorExitAudioFx, 0.6f, 1f, true, 0f);
    }

    /// <summary>
    /// Starts with the trigger off and both assistants hidden; the animator is fetched here because
    /// Update reads it.
    /// </summary>
    void Awake()
    {
        trigger.enabled = false;
        animator = GetComponent<Animator>();

        if (assistant1)
            assistant1.SetActive(false);
        if (assistant2)
            assistant2.SetActive(false);
    }
    /// <summary>
    /// Returns the first item whose key matches within a group tagged with the current tutorialTag,
    /// or null when none matches.
    /// </summary>
    public static TutorialClass GetTutorialWithKey(string key)
    {
        foreach (GroupTutorial group in instance.groups)
        {
            foreach (TutorialClass item in group.items)
            {
                if (item.key.Equals(key) && group.tag.Equals(tutorialTag))
                {
                    return item;
                }
            }
        }

        return null;
    }
    public static void OnLoadLevel()
    {
        OnAction(MissionType.LoadLevel);
    }
    static List<TutorialClass> jobs = new List<TutorialClass>();
    static TutorialClass currentTut = null;
    /// <summary>
    /// Scans every group regardless of tag and adds each unsaved item whose missionType equals type
    /// to jobs; MissionType.None is ignored.
    /// </summary>
    static void OnAction(MissionType type)
    {
        if (instance.inhibit || type == MissionType.None)
            return;

        foreach (GroupTutorial group in instance.groups)
        {
            foreach (TutorialClass item in group.items)
            {
                if (item.missionType == type && item.IsDown() == false)
                {
                    jobs.Add(item);
                }
            }
        }
    }
    void Update()
    {
        // Start always sets currentTut, so at most one tutorial starts per frame; a null entry is
        // removed without starting, and the loop moves on to the next.
        while (jobs.Count > 0 && currentTut == null && animator.GetCurrentAnimatorStateInfo(0).IsName("Def"))
        {
            TutorialClass next = jobs[0];
            if (next != null)
                next.Start();

            jobs.Remove(next);
        }
    }
    public void Hide(bool force = false)
    {
        if (currentTut != null)
        {
            // A tap ends the tutorial only once 1.5 seconds have passed since showTime, unless
            // forced, and only for tap-to-screen exits; swipe exits are not ended here.
            if ((Time.time - showTime) > 1.5f || force)
            {
                if (currentTut.ExitWithTapToScreen || currentTut.exitCondition == ExitCondition.TapToScreen)
                    currentTut.End();
            }
        }
    }

    static TutorialManager _instance;
    /// <summary>
    /// Looks first for a scene object named "TutorialManager"; otherwise it instantiates the
    /// "TutorialManager" prefab from Resources and renames it to the name it searched for.
    /// </summary>
    public static TutorialManager instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject found = GameObject.Find("TutorialManager");
                if (found != null)
                    _instance = found.GetComponent<TutorialManager>();
            }

            if (_instance == null)
            {
                GameObject created = (GameObject)Instantiate(Resources.Load("TutorialManager"));
                _instance = created.GetComponent<TutorialManager>();
                _instance.name = "TutorialManager";
            }

            return _instance;
        }
    }

    /// <summary>
    /// Accepts a whole TutorialItem and does nothing with it.
    /// </summary>
    public static void InteractTutorial(TutorialItem item)
    {
    }

    /// <summary>
    /// Does nothing when no intractTutorial is assigned.
    /// </summary>
    public static void InteractTutorial(TutorialItem.TutorialPart tutorialPart)
    {
        if (instance.intractTutorial)
            instance.intractTutorial.SetInteractTutorial(tutorialPart);
    }

    /// <summary>
    /// touchBlocker must be assigned; both methods only toggle its GameObject.
    /// </summary>
    public static void BlockScreenTouch()
    {
        instance.touchBlocker.gameObject.SetActive(true);
    }
    public static void UnBlockScreenTouch()
    {
        instance.touchBlocker.gameObject.SetActive(false);
    }

}
