/*
 * Shows a count on a badge and hides the whole badge object when the count is zero or negative.
 */
using UnityEngine;
using TMPro;

public class BadgeUI : MonoBehaviour
{
    public TextMeshProUGUI numberText;

    public void SetInfo(int number)
    {
        if (number <= 0)
        {
            Hide();
            return;
        }

        gameObject.SetActive(true);
        numberText.text = number.ToString();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
