/*
 * Turns the Animator on this GameObject, or any MonoBehaviour passed in, on and off; the Animator
 * calls do nothing when none is attached.
 */
using UnityEngine;

public class ComponentActivator : MonoBehaviour
{
	public void Animator_Active()
	{
		Animator animator = GetComponent<Animator>();
		if(animator!=null)
		{
			animator.enabled = true;	
		}
	}

	public void Animator_DeActive()
	{
		Animator animator = GetComponent<Animator>();
		if(animator!=null)
		{
			animator.enabled = false;
		}
	}

	public void DeActive(MonoBehaviour cmp)
	{
		cmp.enabled = false;
	}

	public void Active(MonoBehaviour cmp)
	{
		cmp.enabled = true;
	}
}
