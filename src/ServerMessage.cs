/*
 * Shows a timed message through one scene instance: Show sets the text, fires the Animator's Show
 * trigger, and schedules Hide after duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;
public class ServerMessage : MonoBehaviour
{
    public static ServerMessage p;
    public Text messageText;

    Animator animator;
    // Use this for initialization
    private void Awake()
    {
        // The last instance to wake becomes p, and Show does nothing while p is null.
        p = this;
        animator = GetComponent<Animator>();
    }
    private void Start()
    {

    }
    // Update is called once per frame
    void Update()
    {

    }
    public static void Show(string message, float duration = 4f)
    {
        if (p != null)
        {
            p.messageText.text = message;
            p.animator.SetTrigger("Show");
            p.Invoke("Hide", duration);
        }
    }
    public void Hide()
    {
        animator.SetTrigger("Hide");
    }
}
