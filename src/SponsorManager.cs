/*
 * Holds a list of sponsors (id, name, logo) set in the inspector, reached through a static
 * Instance that is set in Awake and cleared in OnDestroy. Sponsors can be looked up by list
 * position or by id string. Two static helpers pick sponsor indices for a set of cards: one allows
 * repeats and the other does not.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class SponsorManager : MonoBehaviour
{
    [System.Serializable]
    public class SponsorList {
        public string id;
        public string name;
        public Sprite sponsorLogo;
    }

    [SerializeField]
    private List<SponsorList> sponsorList;
    public static SponsorManager Instance;
    void Awake() {
        Instance = this;
    }

    void OnDestroy() {
        Instance = null;
    }

    public int GetNumberOfSponsers() {
        return sponsorList.Count;
    }

    /// <summary>
    /// Here id is a list position, not the sponsor's id string, and a position out of range throws.
    /// </summary>
    public SponsorList GetSponsor(int id) {
        return sponsorList[id];
    }

    //Get Sponsor Name And Logo using ID
    public SponsorList GetSponsor(string id) {
        // Returns the first sponsor whose id matches, or null when none does.
        return sponsorList.FirstOrDefault(b=> b.id == id);
    }

    public Sprite GetSponsorLogo(string id) {
        // Expects the id to be in the list, because the member read below has no null check.
        SponsorList sponsor = sponsorList.FirstOrDefault(b => b.id == id);
        return sponsor.sponsorLogo;
    }

    public string GetSponsorName(string id) {
        SponsorList sponsor = sponsorList.FirstOrDefault(b => b.id == id);
        return sponsor.name;
    }

    //For random Sponser
    public static int[] RandomSponser(int numSponsers, int numCards) {
        int[] cardSponserArray = new int[numCards];
        for (int i = 0; i < cardSponserArray.Length; i++) {
            // Random.Range with ints excludes the upper bound, so each value lies in
            // 0..numSponsers-1 and values may repeat.
            cardSponserArray[i] = Random.Range(0, numSponsers);

        }
        return cardSponserArray;
    }

    //For unique random Sponsers
    public static int[] UniqueRandomSponser(int numSponsers, int numCards) {
        int[] cardSponserArray = new int[numCards];
        // numCards must not exceed numSponsers, because the result copies the first numCards
        // entries of this array.
        int[] valSponsers = new int[numSponsers];

        for (int i = 0; i < valSponsers.Length; i++) {
            valSponsers[i] = i;
        }

        //Shuffle the first and second half of the Array
        for (int i = 0; i < valSponsers.Length / 2; i++){
            int randFirstElement = Random.Range(i, (valSponsers.Length / 2));
            int randSecondElement = Random.Range((valSponsers.Length / 2), valSponsers.Length);

            int temp = valSponsers[randFirstElement];
            valSponsers[randFirstElement] = valSponsers[randSecondElement];
            valSponsers[randSecondElement] = temp;
        }

        for (int i = 0; i < valSponsers.Length; i++){
            // Both indices come from i..end and may be equal, which makes the swap do nothing. The
            // array stays a permutation of 0..numSponsers-1 either way, so no two cards get the
            // same sponsor.
            int randElement = Random.Range(i, valSponsers.Length);
            int randElement1 = Random.Range(i, valSponsers.Length);

            int temp = valSponsers[randElement];     
            valSponsers[randElement] = valSponsers[randElement1];
            valSponsers[randElement1] = temp;
        }

        for (int i = 0; i < cardSponserArray.Length; i++) {
            cardSponserArray[i] = valSponsers[i];
        }

        return cardSponserArray;
    }

}
