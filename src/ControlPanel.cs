/*
 * Drives the in-game control panel: Awake stores the component in the static p and caches its
 * Animator. Open and Close toggle the animator's "Enable" bool, the blocking disableScreen and the
 * Revolver, and play the panel sound. The other methods set button interactability, fire radio
 * animation triggers and pass Fire on to UIManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlPanel : MonoBehaviour
{
    
    public static ControlPanel p;
    public Revolver revolver;
    public Button fireBtn;
    public Slider moveSlider;
    public Button radioBtn;
    public Button leaveBtn;
    public GameObject disableScreen;
    Animator animator;
    private void Awake()
    {
        animator = GetComponent<Animator>();
        p = this;
    }
    void Start()
    {

    }

    /// <summary>
    /// Close turns fireBtn off, but Open leaves it as it is; only EnableAll sets it back to
    /// interactable.
    /// </summary>
    public void Close()
    {
        revolver.CloseAllSlot();
        animator.SetBool("Enable", false);
        fireBtn.interactable = false;
        disableScreen.SetActive(true);
        Revolver.instance.Active(false);
        AudioManager.PlayAudioFx(ShareResource.instance.inGamePanelAudioFx, 0.1f, 1f, true,0.3f);
    }
    public void Open()
    {
        animator.SetBool("Enable", true);
        disableScreen.SetActive(false);
        Revolver.instance.Active(true);
        AudioManager.PlayAudioFx(ShareResource.instance.inGamePanelAudioFx, 0.2f, 1f, true, 0.3f);
    }
    /// <summary>
    /// Reads the same "Enable" bool that Open and Close set, so it reports the last request rather
    /// than whether the animation has finished.
    /// </summary>
    public bool IsOpen()
    {
        return animator.GetBool("Enable");
    }

    public void DisableAll()
    {
        Revolver.instance.Active(false);
        fireBtn.interactable = false;
        radioBtn.interactable = false;
        leaveBtn.interactable = false;
        moveSlider.interactable = false;
    }
    public void EnableAll()
    {
        Revolver.instance.Active(true);
        fireBtn.interactable = true;
        radioBtn.interactable = true;
        leaveBtn.interactable = true;
        moveSlider.interactable = true;
    }
    /// <summary>
    /// DisableAll runs first, so the given button ends up interactable even when it is one of the
    /// four it disabled.
    /// </summary>
    public void DisableAllExept(Button button)
    {
        DisableAll();
        button.interactable = true;
    }

    public void OnSpeakingRadio()
    {
        radioBtn.GetComponent<Animator>().SetTrigger("OnSpeaking");
    }
    public void OnTalkingRadio()
    {
        radioBtn.GetComponent<Animator>().SetTrigger("OnTalking");
    }
    public void OnEnSpeakingdRadio()
    {
        radioBtn.GetComponent<Animator>().SetTrigger("End");
    }

    public void Fire()
    {
        UIManager.P.Fire();
    }

    void PlayPanelAudioFx()
    {

    }
}
