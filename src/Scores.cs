/*
 * Builds the score text once at start from saved PlayerPrefs records, adding a line only for each
 * record that exists.
 */
using TMPro;
using UnityEngine;

public class Scores : MonoBehaviour
{
	public TextMeshProUGUI scoresText;
	void Start()
	{
		// A line is added only when its stored number is nonzero; the time string is shown as it
		// was saved.
		if (PlayerPrefs.GetFloat("FastestTime", 0) != 0)
        {
            scoresText.text += "Score\n Normal: " + PlayerPrefs.GetString("FastestTimeString", "00:00:00");
        }

        if (PlayerPrefs.GetFloat("FastestTimeTW", 0) != 0)
        {
            scoresText.text += "\nTrue Wraith: " + PlayerPrefs.GetString("FastestTimeStringTW", "00:00:00");
        }

        if (PlayerPrefs.GetInt("BestEndlessScore", 0) > 0)
        {
            // A best of exactly 1 uses the singular "Hit".
            if (PlayerPrefs.GetInt("BestEndlessScore", 0) > 1)
            {
                scoresText.text += "\nEndless: " + PlayerPrefs.GetInt("BestEndlessScore", 0).ToString() + " Hits";
            }
            else
            {
                scoresText.text += "\nEndless: " + PlayerPrefs.GetInt("BestEndlessScore", 0).ToString() + " Hit";
            }
        }
	}

    void Update()
    {
    }
}
