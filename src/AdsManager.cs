/*
 * Picks an ad on Awake from a launch count kept in PlayerPrefs: nothing for the first three
 * launches, a Vungle video when the count is a multiple of three and one is available, otherwise a
 * PlayHaven request.
 */
using UnityEngine;

public class AdsManager : MonoBehaviour
{
	// Use this for initialization
	void Awake()
    {
        ShowAds();
	}

    public void ShowAds()
    {
        // Vungle
        int totalMatches = PlayerPrefs.GetInt("totalMatches", 0);
        Debug.Log("totalMatches: " + totalMatches);

        if (totalMatches > 2)
        {
            if (totalMatches % 3 == 0 && Vungle.isAdvertAvailable())
            {
                Vungle.displayAdvert(false);
            }
            else
            {
                Debug.Log("Vungle: no video available");
                PlayHavenPlugin.instance.Request("main_menu");
            }
        }

        // The count goes up after the check, so read values 3, 6 and 9 choose Vungle.
        totalMatches++;
        PlayerPrefs.SetInt("totalMatches", totalMatches);
        PlayerPrefs.Save();
    }
}
