/*
 * Shows exactly one object from elements: Switch deactivates all of them, then activates the first
 * whose name matches.
 */
using System.Collections.Generic;
using UnityEngine;

public class ElementSwitcher : MonoBehaviour
{
    public List<GameObject> elements;
    public void Switch(string elementName)
    {
        DisableAll();
        GameObject element = elements.Find(i => i.name == elementName);
            element.SetActive(true);
    }

    void DisableAll()
    {
        foreach (var item in elements)
        {
            item.SetActive(false);
        }
    }
}
