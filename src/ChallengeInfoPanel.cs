/*
 * Popup that describes a challenge. `Awake` stores the most recently awakened instance in `p`.
 * `ShowInfo` activates the object and makes it visible and clickable through its `CanvasGroup`.
 * `Hide` only fades it out and stops raycasts, leaving the GameObject active.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ChallengeInfoPanel : MonoBehaviour
{
	public static ChallengeInfoPanel p;

	public Text conquest;

	public Text time;

	public Text prize;

	public List<Image> characters;

	private CanvasGroup canvasGroup;

	private void Awake()
	{
		p = this;
		canvasGroup = GetComponent<CanvasGroup>();
	}

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void ShowInfo(Challenge challenge, int conquest)
	{
		base.gameObject.SetActive(true);
		canvasGroup.alpha = 1f;
		canvasGroup.blocksRaycasts = true;
		this.conquest.text = conquest.ToString();
		// Shows twice the challenge's coin cost; for example, a cost of 50 displays "100".
		prize.text = (challenge.coin * 2).ToString();
		time.text = challenge.time.ToString();
		characters.ForEach(delegate(Image x)
		{
			x.enabled = false;
		});
		// Needs at least one image: Random.Range with ints excludes the maximum, so the pick is an
		// index from 0 to Count-1.
		characters[Random.Range(0, characters.Count)].enabled = true;
	}

	public void Hide()
	{
		canvasGroup.alpha = 0f;
		canvasGroup.blocksRaycasts = false;
	}
}
