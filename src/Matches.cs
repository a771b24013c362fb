/*
 * Ranks items 1 to Settings.FachAnzahl by how close each item's six trait values from TextParser
 * are to the user's profile, and returns the item numbers with the closest first.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Matches : MonoBehaviour
{

    public static int[] GetMatches() {

        Dictionary<int, float> allMatches = new Dictionary<int, float>();
        Settings.profile myProfile = Settings.GetProfile();
        TextParser parser = FindObjectOfType<TextParser>();

        for (int i = 1; i <= Settings.FachAnzahl; i++)
        {
            // The square root of a square is the absolute difference, so the sum is a city-block
            // distance; for example, a profile value of 3 against an item value of 5 gives 2 for
            // that trait.
            float altruisticPoints = Mathf.Sqrt(Mathf.Pow(myProfile.GetAltruistic() - parser.GetAltruistic(i), 2f));
            float emotionalPoints = Mathf.Sqrt(Mathf.Pow(myProfile.GetEmotional() - parser.GetEmotional(i), 2f));
            float extrovertPoints = Mathf.Sqrt(Mathf.Pow(myProfile.GetExtrovert() - parser.GetExtrovert(i), 2f));
            float introvertPoints = Mathf.Sqrt(Mathf.Pow(myProfile.GetIntrovert() - parser.GetIntrovert(i), 2f));
            float rationalPoints = Mathf.Sqrt(Mathf.Pow(myProfile.GetRational() - parser.GetRational(i), 2f));
            float selfCenterPoints = Mathf.Sqrt(Mathf.Pow(myProfile.GetSelfCenteredness() - parser.GetSelfCenteredness(i), 2f));

            float sum = altruisticPoints + emotionalPoints + extrovertPoints + introvertPoints + rationalPoints + selfCenterPoints;

            allMatches.Add(i, sum);
        }
        
        // Ascending order puts the smallest distance, the best match, first; with FachAnzahl below
        // 1 the array is empty.
        var sortedEnum = from entry in allMatches orderby entry.Value ascending select entry;

        List<int> integersInOrder = new List<int>();

        foreach (KeyValuePair<int, float> kvp in sortedEnum)
        {
            integersInOrder.Add(kvp.Key);
        }

        return integersInOrder.ToArray();
    }

}
