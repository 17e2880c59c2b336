/*
 * Shows the shadow sprite only while the game is in the menu.
 */
using UnityEngine;

public class TankShadow : MonoBehaviour
{
    void Start()
    {
        GetComponent<SpriteRenderer>().enabled = GameManager.P.isMenu == true;
    }

    void Update()
    {
      
    }
}
