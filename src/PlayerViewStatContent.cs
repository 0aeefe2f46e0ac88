/*
 * Shows a player's match statistics in three sections: league, champion league and cup. Each
 * section has its own list of labels and its own card icon and count. The public setters pass the
 * right section's widgets to two shared private helpers, so all three sections are filled the same
 * way. Start dims the champion league and cup sections and makes them non-interactive.
 */
using System;

using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

    public class PlayerViewStatContent : MonoBehaviour
    {
        /// <summary>
        /// None hides both the card icon and the count.
        /// </summary>
        public enum CardType
        {
            YellowCard,
            RedCard,
            None
        }
        [SerializeField] private RectTransform leagueGroup;
        [SerializeField] private RectTransform championLeagueGroup;
        [SerializeField] private RectTransform cupGroup;
        [SerializeField] private List<Text> leagueTextList;
        [SerializeField] private Image leagueCardIcon;
        [SerializeField] private Text leagueCardAmount;
        [SerializeField] private List<Text> championLeagueTextList;
        [SerializeField] private Image championLeagueCardIcon;
        [SerializeField] private Text championLeagueCardAmount;
        [SerializeField] private List<Text> cupTextList;
        [SerializeField] private Image cupCardIcon;
        [SerializeField] private Text cupCardAmount;
        [SerializeField] private Sprite yellowCard;
        [SerializeField] private Sprite redCard;
        #region MonoBehaviour
        /// <summary>
        /// Only the league section stays at full opacity and interactive after Start.
        /// </summary>
        void Start() 
        {
            SetDisableContent(championLeagueGroup);
            SetDisableContent(cupGroup);
        }
        #endregion

        #region private function
        void Update() 
        {
            
        }

        /// <summary>
        /// Needs a CanvasGroup on the group. Half opacity and interactable false apply to every
        /// child under that group.
        /// </summary>
        private void SetDisableContent(RectTransform contentGroup)
        {
            contentGroup.GetComponent<CanvasGroup>().alpha = 0.5f;
            contentGroup.GetComponent<CanvasGroup>().interactable = false;
        }
        #endregion

        #region public function

        public void SetLeagueStatValue(int manOfTheMatch, int matchesPlayed, int runs, int centuries, int wickets, string form, int clubRuns, int clubMatches)
        {
            SetStatValue(leagueTextList,manOfTheMatch,matchesPlayed,runs,centuries,wickets,form,clubRuns,clubMatches);
        }
        
        public void SetChampionLeagueStatValue(int manOfTheMatch, int matchesPlayed, int runs, int centuries, int wickets, string form, int clubRuns, int clubMatches)
        {
            SetStatValue(championLeagueTextList,manOfTheMatch,matchesPlayed,runs,centuries,wickets,form,clubRuns,clubMatches);
        }

        public void SetCupStatValue(int manOfTheMatch, int matchesPlayed, int runs, int centuries, int wickets, string form, int clubRuns, int clubMatches)
        {
            SetStatValue(cupTextList,manOfTheMatch,matchesPlayed,runs,centuries,wickets,form,clubRuns,clubMatches);
        }

        /// <summary>
        /// Writes the values by fixed position: 0 man of the match, 1 matches, 2 runs, 3 centuries,
        /// 4 wickets, 5 form, 6 club runs, 7 club matches. The list needs at least eight labels in
        /// that order, or the indexer throws ArgumentOutOfRangeException.
        /// </summary>
        private void SetStatValue(List<Text> statTextList, int manOfTheMatch, int matchesPlayed, int runs,
            int centuries, int wickets, string form, int clubRuns, int clubMatches)
        {
            statTextList[0].text = manOfTheMatch.ToString();
            statTextList[1].text = matchesPlayed.ToString();
            statTextList[2].text = runs.ToString();
            statTextList[3].text = centuries.ToString();
            statTextList[4].text = wickets.ToString();
            statTextList[5].text = form;
            statTextList[6].text = clubRuns.ToString();
            statTextList[7].text = clubMatches.ToString();
        }
        
        public void SetLeagueCard(int cardAmount, CardType type)
        {
            SetCardType(leagueCardAmount, leagueCardIcon, cardAmount, type);
        }
        
        public void SetChampionLeagueCard(int cardAmount, CardType type)
        {
            SetCardType(championLeagueCardAmount, championLeagueCardIcon, cardAmount, type);
        }
        
        public void SetCupCard(int cardAmount, CardType type)
        {
            SetCardType(cupCardAmount, cupCardIcon, cardAmount, type);
        }

        /// <summary>
        /// The icon and count are both hidden for None and shown otherwise. The count text is
        /// written either way, so 2 with RedCard shows the red sprite and "(2)".
        /// </summary>
        private void SetCardType(Text cardText, Image cardIcon ,int cardAmount, CardType type)
        {
            cardText.gameObject.SetActive(type !=CardType.None);
            cardIcon.gameObject.SetActive(type !=CardType.None);
                
            switch (type)
            {
                case CardType.YellowCard:
                    cardIcon.sprite = yellowCard;
                    break;
                case CardType.RedCard:
                    cardIcon.sprite = redCard;
                    break;
                case CardType.None:
                    cardIcon.sprite = null;
                    break;
                default:
                    // Reached only by an integer cast to CardType outside the three named values.
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
            
            cardText.text = $"({cardAmount})";
        }
        #endregion
    }
