/*
 * Fills a profile's statistics panel with cup counts and play, win and loss totals. It also shows
 * the win ratio on a slider and as two percentage labels placed on a half-circle. When the play
 * count is zero the slider is hidden and the percentages are not touched.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfileStatus : MonoBehaviour
{
    public TextMeshProUGUI totalPlay_txt;
    public TextMeshProUGUI totalWon_txt;
    public TextMeshProUGUI totalLose_txt;
    public TextMeshProUGUI totlaCup_txt;
    public TextMeshProUGUI leagueCup_txt;
    public TextMeshProUGUI clanCup_txt;
    public Slider diagram;
    public TextMeshProUGUI redPercent;
    public TextMeshProUGUI greenPercent;

    public void SetInfo(int totalPlay, int totalWon, int totalLose, int totalCup, int leagueCup)
    {
        totlaCup_txt.text = "Total : " + totalCup;
        leagueCup_txt.text = "League : " + leagueCup;
        clanCup_txt.text = "Clan : 0";

        totalPlay_txt.text = "Total Play : <b>" + totalPlay + "</b>";
        totalWon_txt.text = "Total Won : <b>" + totalWon + "</b>";
        totalLose_txt.text = "Total Lose : <b>" + totalLose + "</b>";

        // The counts are copied into floats so the ratios below use float division; with ints, 7
        // wins of 10 plays would give 0 instead of 0.7.
        float playCount = totalPlay;
        float wonCount = totalWon;
        float lostCount = totalLose;

        // Zero plays skips every division, so no ratio is computed and the labels keep their
        // previous text and position.
        if (playCount == 0)
        {
            if (diagram != null)
                diagram.gameObject.SetActive(false);
        }
        else
        {
            if (diagram != null)
                diagram.value = wonCount / playCount;

            // The win ratio maps onto half a turn. A ratio of 0.5 gives π/2, so sin is 1 and cos
            // is 0, and the labels go to (50, 0); a ratio of 0 gives (0, 50) and a ratio of 1
            // gives (0, -50).
            float angle = ((wonCount / playCount)) * Mathf.PI;

            Vector2 pos = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * 50;

            greenPercent.rectTransform.localPosition = pos;
            redPercent.rectTransform.localPosition = pos;

            // The custom format's % multiplies by 100 and rounds to a whole number, so 0.75
            // becomes "75<space=3>%". Each percentage uses its own count over total plays.
            greenPercent.text = (wonCount / playCount).ToString("0<space=3>%");
            redPercent.text = (lostCount / playCount).ToString("0<space=3>%");

            if (diagram != null)
                diagram.gameObject.SetActive(true);
        }
    }
}
