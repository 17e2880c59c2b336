/*
 * Shows a level-up popup through static calls routed to the last-awakened instance p: Show tints
 * the icon by level, writes the number, opens the window, fires the "Show" trigger and plays a
 * sound, and Close hides it only when an instance exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelUpMessageBox : MonoBehaviour {
    public static LevelUpMessageBox p;
    public Image levelIcon;
    public TextMeshProUGUI levelNumber;
    public WindowsOpener levelUpWindow;
    public Animator UIParent;
    public RawImage particle;
    void Awake () {
        p = this;
    }
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    public static void Show (int level) {
        p.levelIcon.color = ShareResource.LevelToColor(level);
        p.levelNumber.text = level.ToString();
        p.levelUpWindow.Open();
        p.UIParent.SetTrigger("Show");
        AudioManager.PlayAudioFx(ShareResource.instance.buyAndUpgradeAudioFx, 0.7f, 1f, true);
        // Invoke finds PlayParticle by its name and runs it half a second after the popup starts.
        p.Invoke("PlayParticle",0.5f);
    }
    public void PlayParticle()
    {
        // Unity's object test skips the texture when particle is unassigned or destroyed, but the
        // win particle effect still plays.
        if(p.particle){
            p.particle.texture = EffectGenerator.WinSpinParticle1();
            p.particle.enabled = true;
        }
        EffectGenerator.PlayWinParticleEffect();
    }
    public void Hide() {
        levelUpWindow.Hide();
    }
    public static void Close () {
        if(p != null) {
            p.Hide();
        }
    }
}
