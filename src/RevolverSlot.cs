/*
 * Holds one slot's RectTransform and state. Amount shows up to three child markers named "1", "2"
 * and "3", lableText and lable reach a Text on a child named "Lable", ChangeSlotSize is a
 * coroutine that scales the slot, and Update tints its Image gray while inactive.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class RevolverSlot
{
    public RectTransform slot;
    public string name;

    public bool active = true;

    public int Amount
    {
        get
        {
            return amount;
        }
        set
        {
            // Caps at 3; a negative value skips the visuals but is still stored.
            var cappedAmount = Mathf.Min(value, 3);

            if (cappedAmount >= 0 && slot != null)
            {
                var first = slot.Find("1");

                var second = slot.Find("2");

                var third = slot.Find("3");


                // Markers change only when all three children exist: all turn off, then e.g. 2
                // turns the first two back on.
                if (first && second && third)
                {
                    first.gameObject.SetActive(false);
                    second.gameObject.SetActive(false);
                    third.gameObject.SetActive(false);
                    if (cappedAmount >= 3)
                    {
                        first.gameObject.SetActive(true);
                        second.gameObject.SetActive(true);
                        third.gameObject.SetActive(true);
                    }
                    else if (cappedAmount >= 2)
                    {
                        first.gameObject.SetActive(true);
                        second.gameObject.SetActive(true);
                    }
                    else if (cappedAmount >= 1)
                    {
                        first.gameObject.SetActive(true);
                    }
                }
                    
                

            }
            amount = cappedAmount; 
        }
    }

    /// <summary>
    /// Starts at 3, the full marker count.
    /// </summary>
    private int amount = 3;

    private string lableTextValue;

    public string lableText
    {
        get
        {
            return lableTextValue;
        }
        set
        {
            // The Text is written only when found; the value is cached either way.
            if (slot != null)
            {
                var labelComponent = lable;

                if (labelComponent)
                    labelComponent.text = value;
            }
            lableTextValue = value;
        }
    }
    public Text lable
    {
        get
        {
            if (slot != null)
            {
                // Searched by name on each access; null when the child or its Text is missing.
                var labelObject = slot.Find("Lable");
                if (labelObject != null)
                {
                    var labelComponent = labelObject.GetComponent<Text>();
                    if (labelComponent != null)
                    {
                        return labelComponent;
                    }
                }

            }
            return null;
        }
        set
        {
            if (slot != null)
            {
                var labelObject = slot.Find("Lable");
                if (labelObject != null)
                {
                    var labelComponent = labelObject.GetComponent<Text>();
                    if (labelComponent != null)
                    {
                        labelComponent = value;
                    }
                }

            }
        }
    }
    public void ForceToFront()
    {
        // Later siblings draw on top in uGUI, so a high index brings the slot forward.
        slot.SetSiblingIndex(100);
    }
    public IEnumerator ChangeSlotSize(float size, float speed)
    {
        // Eases scale by a speed times deltaTime share per frame and stops within 0.1 of size
        // without snapping; from 1 to 2 at a 0.1 share it goes 1.1, 1.19 and on.
        while(Mathf.Abs(slot.localScale.x - size) > 0.1f)
        {
            slot.localScale = Vector3.Lerp(slot.localScale, new Vector3(size, size, 1), Time.deltaTime * speed);
            yield return null;
        }
    }

    public void Update()
    {
        // The class isn't a MonoBehaviour, so its owner calls this; Image is looked up each call.
        var image = slot.GetComponent<Image>();
        if (image != null) {
            if (active == false) {
                image.color = Color.gray;
            } else {
                image.color = Color.white;
            }
        }
    }
}
