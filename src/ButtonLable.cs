/*
 * Writes a label to the TextMeshPro text when it is assigned, and otherwise to the legacy Text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ButtonLable : MonoBehaviour
{
	public Text lableText;

	public TextMeshProUGUI lable_txt;

	public void SetLable(string lable)
	{
		if (lable_txt != null)
		{
			lable_txt.text = lable;
		}
		else
		{
			lableText.text = lable;
		}
	}
}
