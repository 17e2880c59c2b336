using System.Collections;
using UnityEngine;

public class CommandControll : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Animator_SetBool(string parameter, bool value, float delay = 0f)
	{
		// A newer set cancels an earlier delayed set, the only coroutine this component starts (stopping by
		// name would miss it: it is started through an IEnumerator).
		StopAllCoroutines();
		if (delay > 0f)
		{
			StartCoroutine(Animator_SetBool_Delay(parameter, value, delay));
			return;
		}
		Animator animator = GetComponent<Animator>();
		if (animator != null)
		{
			animator.SetBool(parameter, value);
		}
	}

	/// <summary>
	/// Calls back with no delay after waiting, so the value is applied at once.
	/// </summary>
	private IEnumerator Animator_SetBool_Delay(string parameter, bool value, float delay)
	{
		yield return new WaitForSeconds(delay);
		Animator_SetBool(parameter, value);
	}
}
