using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TournamentUI : MonoBehaviour
{
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Back()
    {
        // The scene name string must match the MainMenu scene exactly.
        LevelManager.LoadScene("MainMenu", true, true);
    }

}
