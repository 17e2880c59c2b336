/*
 * Describes a tutorial as an ordered list of parts and steps through them, storing in online prefs
 * whether the whole sequence finished. Play starts part 0 with OnDonePart as its callback, and
 * each part hands itself to TutorialManager.InteractTutorial. When Done is called on a part, the
 * callback advances to the next part while autoNext is set, or marks the tutorial completed after
 * the last one. The index currentPart_Index is shared by Play, PlayNextPart and OnDonePart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialItem : MonoBehaviour
{
    public enum IntractType { None , Tap , SwipLeft , SwipRight , SwipUp , SwipDown}
    [System.Serializable]
    public class TutorialPart
    {
        public string name;
        public RectTransform targetRect;
        public Vector2 normalize_targetOffset;
        public RectTransform viewRect;

        public IntractType intractType;
        public float delay = 0;
        public Vector2 targetOffset = Vector2.zero;
        public Action OnDone;
        public string sendMessageOnDone;
        public string description;
        public AudioClip audio;

        public bool useActor;
        public TutorialManager.TutorialActor actor;
        public TutorialManager.TutorialPosition actorPosition;
        public string actorDialog;

        bool completed;
        public bool IsCompleted() { return completed; }
        /// <summary>
        /// Marks the part complete, then clicks the Button on targetRect if there is one so the
        /// real control reacts as if tapped. It then runs OnDone and, when a message name is set,
        /// sends it to targetRect without requiring a receiver; the button's handlers run before
        /// OnDone can start the next part.
        /// </summary>
        public void Done()
        {
            completed = true;

            if (targetRect)
            {
                Button btn = targetRect.GetComponent<Button>();
                if (btn != null)
                {
                    btn.onClick.Invoke();
                }
            }
            if (OnDone != null) OnDone();
            if (!string.IsNullOrEmpty(sendMessageOnDone))
                targetRect.SendMessage(sendMessageOnDone, SendMessageOptions.DontRequireReceiver);
        }
        /// <summary>
        /// A delay of -1 or less keeps the serialized delay: Play(cb, 0.5f) stores 0.5, while
        /// Play(cb) keeps the current value. The passed action replaces any earlier OnDone, even
        /// when it is null.
        /// </summary>
        public void Play(Action OnDone = null, float delay = -1)
        {
            this.OnDone = OnDone;
            if (delay > -1)
                this.delay = delay;

            TutorialManager.InteractTutorial(this);
        }
        public void SetOnDoneAction(Action doneAction)
        {
            this.OnDone = doneAction;
        }
        public void SetDescription(string desc)
        {
            this.description = desc;
        }
        public void SetInfo(RectTransform target , string description, IntractType intractType = IntractType.Tap)
        {
            this.targetRect = target;
            SetDescription(description);

            this.intractType = intractType;
        }

        public void SetTarget(RectTransform target)
        {
            targetRect = target;
        }

        public void SetTarget(RectTransform target , Vector2 offset)
        {
            targetRect = target;
            targetOffset = offset;
        }

        public void SetTarget(Button target, Vector2 offset)
        {
            targetRect = target.GetComponent<RectTransform>();
            targetOffset = offset;
        }

        public void SetActor(bool enable , string dialog)
        {
            useActor = enable;
            actorDialog = dialog;
        }
    }

    public string title;
    public bool enableInEditor;
    public bool closeAllPopUp;
    public List<TutorialPart> parts;
    int currentPart_Index;

    public bool autoNext = true;
    public bool closeAllWindows = true;


    /// <summary>
    /// The key is "inTut_" + title + "_c", so two items with the same title share one completion
    /// flag.
    /// </summary>
    private bool completed
    {
        get { return GameNetwork.GetOnlinePrefsBoolean("inTut_" + title + "_c", false); }
        set { GameNetwork.SetOnlinePrefsBool("inTut_" + title + "_c", value); }
    }

    public TutorialPart GetPart(int orderIndex)
    {
        return parts[orderIndex];
    }
    public TutorialPart GetPart(string partName)
    {
        return parts.Find(x => x.name == partName);
    }

    public bool IsCompleted()
    {
        // In the Windows editor the tutorial reports itself done unless enableInEditor is set.
        if ( Application.platform == RuntimePlatform.WindowsEditor && !enableInEditor)
            return true;
        return completed;
    }

    public void Play()
    {
        if (closeAllWindows)
            MainMenu.CloseAllWindows();

        currentPart_Index = 0;
        // Closing pop-ups waits for part 0's own delay, while the part itself is handed over at
        // once.
        Invoke("ClosePopUpWindows", GetPart(0).delay);
        GetPart(0).Play(OnDonePart);
    }
    public void ClosePopUpWindows()
    {
        if (closeAllPopUp)
        {
            LevelUpMessageBox.Close();
            UpgradeMessageBox.Close();
        }
    }
    public void Play(int partIndex, float delay = -1)
    {
        this.currentPart_Index = partIndex;
        GetPart(partIndex).Play(OnDonePart, delay);
    }
    /// <summary>
    /// When the index passes the end it is moved back, so it stays on the last part; with 3 parts
    /// at index 2, the call leaves it at 2 and plays nothing.
    /// </summary>
    public void PlayNextPart(float delay = -1)
    {
        currentPart_Index++;
        if (currentPart_Index < parts.Count)
            Play(currentPart_Index, delay);
        else
            currentPart_Index--;
    }

    public void OnDonePart()
    {
        // Completion is judged by the index, not by each part's completed flag.
        if (currentPart_Index >= parts.Count - 1)
            completed = true;
        else if (autoNext)
            PlayNextPart();
    }
}
