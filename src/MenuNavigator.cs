/*
 * Opens a menu by name from anywhere, through the static instance that Awake registers. If
 * MainMenu.p is already set, the menu is looked up and opened at once. Otherwise the "MainMenu"
 * scene is loaded and the coroutine polls every frame until MainMenu.p appears. It then waits for
 * the end of the frame, looks up the menu and opens it, or logs when no menu has that name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MenuNavigator : MonoBehaviour
{
    public static MenuNavigator p;

    void Awake()
    {
        p = this;
    }

    public static void OpenMenu(string menuName)
    {
        p.StartCoroutine(p.OpenMenuProcess(menuName));
    }

    public IEnumerator OpenMenuProcess(string menuName)
    {
        if (MainMenu.p != null)
        {
            Menu target = MainMenu.p.GetMenu(menuName);

            MainMenu.p.OpenMenu(target);
            yield return true;
        }
        else
        {
            LevelManager.LoadScene("MainMenu", true, true);

            Debug.Log("start Loading Menu");
            while (MainMenu.p == null)
            {
                Debug.Log(Time.time);
                yield return false;
            }

            Debug.Log("Loading Menu Comlete");

            yield return new WaitForEndOfFrame();
            Menu target = MainMenu.p.GetMenu(menuName);
            if (target != null)
            {
                MainMenu.p.OpenMenu(target);
            }
            else
            {
                Debug.Log(menuName + " Menu Not Found");
            }




        }


    }
}
