using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace Host
{
    public static partial class SceneData
    {
        /// <summary>The cup area (J13): the CupContent page and the popups of a cup round.</summary>
        static partial void CupScenes()
        {
            var cup = Resources.Load<CupContent>(nameof(CupContent));
            if (Field<CupMatchesUI>(cup, "cupMatchesUI") != null) return;
            CupLobby(cup);
            CupDailyRewards(Field<CupDailyRewardsContent>(cup, "cupDailyRewardContent"));
            CupFeed(Field<NewsFeedContent>(cup, "newFeedContent"));
            // The tutorial's covers show only while the tutorial highlights a part of the page.
            foreach (var cover in new[] { "tutorialBlackScreenMain", "tutorialBlackScreenCupDaily", "tutorialBlackScreenNewsFeed" })
                Part(cup, cover).gameObject.SetActive(false);
            Deepen(cup.gameObject);
            CupPopups();
        }

        /// <summary>
        /// The lobby (CupMatchesUI, which the blank fill leaves out as a self-kept instance): the card row, the card
        /// template under a hidden holder, the lock screen with its text; it shares the page's daily rewards and feed.
        /// </summary>
        static void CupLobby(CupContent cup)
        {
            var lobby = Child<CupMatchesUI>(cup, "cupMatchesUI");
            Engine.SetField(cup, "cupMatchesUI", lobby);
            Set(lobby, "cupDailyRewardsContent", Field<CupDailyRewardsContent>(cup, "cupDailyRewardContent"));
            Set(lobby, "newsFeedContent", Field<NewsFeedContent>(cup, "newFeedContent"));
            Under(lobby, "cupLobbyStatusScreen", "cupLobbyStatusText");

            Templates(lobby, "cupMatchNode");
            var card = Field<CupMatchNode>(lobby, "cupMatchNode");
            // A card's body (hidden while the cup is closed) holds its scores, rewards, timer and buttons; the play
            // button holds its image and label; the scoreboard button (no field: wired in the editor) its label.
            Under(card, "bodyRect", "topScoreIcon", "scoreNum1", "rewardIcon1", "rewardNum1", "scoreNum2", "rewardIcon2", "rewardNum2", "scoreText1",
                "scoreText2", "rewardTextLeftGroup", "rewardTextRightGroup", "timerLabel", "rewardsText", "playButton");
            Under(card, "playButton", "buttonImage", "buttonText");
            var play = Field<Button>(card, "playButton");
            Engine.Wire(play.onClick, card, nameof(CupMatchNode.OnButtonClicked));
            var scoreboard = Child<Button>(Part(card, "bodyRect"), "seeScoreboardButton");
            Part(card, "SeeScoreboardText").SetParent(scoreboard.transform, false);
            Engine.Wire(scoreboard.onClick, card, nameof(CupMatchNode.OnSeeScoreboardClicked));
            foreach (var cover in new[] { "highLightBlocks", "highLightRewardLeft", "arrowTutorial" }) Part(card, cover).gameObject.SetActive(false);
        }

        /// <summary>
        /// The daily quest track: two fields of five stops each (the quests' wins, the stops shown and the fog stop),
        /// the stop template under a hidden holder, the claim button in its hidden claim group, the info text in its
        /// group; the emblem moves itself.
        /// </summary>
        static void CupDailyRewards(CupDailyRewardsContent rewards)
        {
            var manage = Field<CupFieldManage>(rewards, "fields");
            Engine.SetField(manage, "fields", Enumerable.Range(0, 2).Select(i =>
            {
                var field = Child<CupDailyRewardField>(manage, "field" + i);
                var rect = (RectTransform)field.transform;
                rect.sizeDelta = new Vector2(1000, 300);
                rect.anchoredPosition = new Vector2(i * 1000, 0);
                Set(field, "rect", rect);
                Engine.SetField(field, "points", Enumerable.Range(0, 5).Select(p =>
                {
                    var point = (RectTransform)Node(field, "point" + p).transform;
                    point.anchoredPosition = new Vector2(100 + p * 200, p % 2 == 0 ? -40 : 40);
                    return point;
                }).ToArray());
                return field;
            }).ToArray());

            Templates(rewards, "rewardNode");
            var stop = Field<CupRewardNode>(rewards, "rewardNode");
            // A stop shows one state at a time, each with its own number.
            foreach (var (state, number) in new[] { ("noReward", "numNothingText"), ("rewardNormal", "numNormalText"), ("rewardBig", "numBigText"), ("passNode", "numPassNodeText") })
                Under(stop, state, number);

            var emblem = Field<CupEmblemNode>(rewards, "emblem");
            Set(emblem, "rect", emblem.transform);
            // Its controller: StartWalk leads into Walk, and ScaleUp plays and goes back to Idle.
            var walk = Field<Animator>(emblem, "anim").runtimeAnimatorController.Transitions;
            walk["StartWalk"] = "Walk"; walk["ScaleUp"] = "Idle";

            Under(rewards, "claimGroup", "claimButton");
            var claim = Part(rewards, "claimGroup");
            Set(rewards, "claimCanvas", claim.gameObject.AddComponent<CanvasGroup>());
            claim.gameObject.SetActive(false);
            Under(rewards, "infoGroup", "infoText");
            Under(rewards, "tutorialgroup", "tutorialYouwinsText");
            Part(rewards, "tutorialgroup").gameObject.SetActive(false);
            Field<Component>(rewards, "tooltip").gameObject.SetActive(false);
            // The reward pop shows one amount at a time: each label in the group it fades.
            var pop = Field<CupRewardPop>(rewards, "rewardPop");
            foreach (var kind in new[] { "token", "money", "health", "morale", "rest" }) Under(pop, kind + "Canvas", kind + "Text");
            pop.gameObject.SetActive(false);
        }

        /// <summary>The news feed: its row template under a hidden holder, the no-feed text in its group.</summary>
        static void CupFeed(NewsFeedContent feed)
        {
            Templates(feed, "newsFeedNode");
            Under(feed, "noFeedGroup", "noFeedText");
        }

        /// <summary>The popups of a round: confirm, matching, win/lose, a finished cup's result, scoreboard, tired and injured players.</summary>
        static void CupPopups()
        {
            // The confirm popup's two choices (no fields: wired in the editor), each holding its label.
            var confirm = Resources.Load<GameObject>("CupConfirmPopup").GetComponent<BasePopup>();
            foreach (var (button, label, method) in new[] { ("viewLiveMatchButton", "viewLiveMatchText", "OnViewLiveMatchButtonClicked"),
                ("seeResultButton", "seeResultText", "OnSeeResultButtonClicked") })
            {
                var choice = Child<Button>(confirm, button);
                Part(confirm, label).SetParent(choice.transform, false);
                Engine.Wire(choice.onClick, confirm, method);
            }

            // The matching popup: its spinner answers to the popup itself; three emblem slots and a spare in the pool;
            // a canvas scale as on a phone, so the spin runs for seconds.
            var matching = Resources.Load<GameObject>("CupMatchingAnimationPopup").GetComponent<BasePopup>();
            var spinner = Field<Component>(matching, "spinner");
            Set(spinner, "popup", matching);
            var mask = Node(spinner, "mask");
            var root = Node(mask.transform, "Root");
            for (int i = 0; i < 3; i++) Child<SetEmblemTemplate>(root.transform, "Emblem" + i);
            Child<SetEmblemTemplate>(Node(mask.transform, "Temp").transform, "Emblem");
            matching.gameObject.AddComponent<Canvas>().transform.localScale = Vector3.one * 0.01f;
            Deepen(matching.gameObject);

            // Win or lose: each state's parts under its group.
            var result = Popup<CupWinLosePopup>();
            Under(result, "winGroup", "winCanvas", "winEmblem", "winEmblem_canvas", "winBG_rect", "winLight1_rect", "winLight2_rect", "winLight1_canvas", "confetti");
            Under(result, "loseGroup", "loseCanvas", "loseEmblem", "loseEmblem_canvas", "loseFade_rect");
            // The popup that follows it is the match report's prefab (an asset, not a part of this one).
            Set(result, "popup", Resources.Load<GameObject>(nameof(MatchReportNewPopup)).GetComponent<BasePopup>());
            Deepen(result.gameObject);

            // A finished cup's result: the reward's label, amounts and icons in the reward group (hidden without a reward),
            // the button's label on it.
            var cupResult = Popup<CupResultPopup>();
            Under(cupResult, "rewardGroup", "rewardText", "moneyText", "tokenText", "healthText", "moraleText", "restsText",
                "moneyIcon", "tokenIcon", "healthIcon", "moraleIcon", "restsIcon", "tokenSpace", "healthSpace", "moraleSpace", "restsSpace");
            Under(cupResult, "button", "buttonText");

            // The scoreboard: its rows in the scroll view's content, the row template under a hidden holder.
            var board = Popup<CupLeaderBoardPopup>();
            var scroll = Field<ScrollRect>(board, "scrollRect");
            scroll.content = Field<RectTransform>(board, "scrollRectContent");
            scroll.content.SetParent(scroll.transform, false);
            Templates(board, "cupLeaderBoardNode");
            // The player's own row pinned at the top and at the bottom of the view (shown while that row is scrolled past them).
            ((RectTransform)Part(board, "cupLeaderBoardUpNode")).anchoredPosition = new Vector2(0, 500);
            ((RectTransform)Part(board, "cupLeaderBoardDownNode")).anchoredPosition = new Vector2(0, -500);
            Deepen(board.gameObject);

            // The tired and the injured players: the row template under a hidden holder.
            foreach (var players in new BasePopup[] { Popup<CupTiredPlayerPopup>(), Popup<CupInjuredPlayerPopup>() })
            {
                Templates(players, "playerNode");
                Part(players, "playerNode").gameObject.AddComponent<Button>();
                Deepen(players.gameObject);
            }
            // The big quest's reward: a cut-scene (a prefab: its ball a template, with the corner marker its wink finds by
            // name), then the reward panel (its animator's show clip ends in an event to the panel's AnimationFunction),
            // which holds an icon per reward (cash, token, health, morale, rest) with its amount.
            var daily = Popup<CupDailyRewardPopup>();
            var panel = Part(daily, "popupContent");
            var show = panel.gameObject.AddComponent<Animator>();
            show.runtimeAnimatorController.Transitions["isShow"] = "Show";
            show.runtimeAnimatorController.Events["Show"] = nameof(AnimationFunction.Finished);
            Set(daily, "popupContent_Anim", show);
            Set(daily, "popup_AnimFunction", panel.gameObject.AddComponent<AnimationFunction>());
            var icons = new[] { "cash", "token", "health", "morale", "rest" }.Select(kind => Node(panel, kind + "Icon")).ToList();
            Engine.SetField(daily, "rewardIcon", icons);
            Engine.SetField(daily, "rewardText", icons.Select(icon => Child<TextMeshProUGUI>(icon.transform, "amountText")).ToList());
            var cutScene = Child<BatmanCustomAnimation>(daily, "anim_instance");
            Node(cutScene, "RightDownCornerMarker");
            Field<GameObject>(cutScene, "ballParent").AddComponent<BallController>();
            Templates(cutScene, "ballParent");
            Engine.SetField(daily, "anim_instance", cutScene);
            Templates(daily, "anim_instance");

            // Each button's label under its button.
            Under(Popup<CupTiredPlayerPopup>(), "proceedButton", "proceedButtonText");
            Under(Popup<CupInjuredPlayerPopup>(), "squadButton", "squadButtonText");
            // The tired players' table has its Condition sort button, as training's has.
            Child<SortingButton>(Popup<CupTiredPlayerPopup>(), "ConditionSortButton").buttontype = SortButtonType.Condition;
            // A tired row's condition bar colours, from full (0) to spent (4).
            Engine.SetField(Field<TrainingTiredPlayerNode>(Popup<CupTiredPlayerPopup>(), "playerNode"), "conditionColor",
                ConditionColours());
        }
    }
}
