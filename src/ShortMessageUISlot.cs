/*
 * Shows a floating text message that rises at upSpeed units per second; after duration seconds it
 * fires the Animator's Hide trigger and destroys itself two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShortMessageUISlot : MonoBehaviour
{
    public Text messageTxt;

    private Animator animator;

    private float duration = 1f;

    public float upSpeed = 1f;

    private void Awake()
    {
        this.animator = this.GetComponent<Animator>();
    }

    private void Start()
    {
        // Duration is read only once, when Start runs after the object's first activation, so Show
        // must set it before that.
        Invoke("Close", this.duration);
    }

    private void Update()
    {
        transform.Translate(0, this.upSpeed * Time.deltaTime, 0);
    }

    public void Show(string message, Vector3 position, float duration = 1f)
    {
        this.duration = duration;
        this.messageTxt.text = message;
        this.transform.position = position;
        this.gameObject.SetActive(true);
    }

    public void Close()
    {
        StartCoroutine(this.CloseProccess());
    }

    IEnumerator CloseProccess()
    {
        animator.SetTrigger("Hide");
        yield return new WaitForSeconds(2f);
        Destroy(this.gameObject);
    }
}
