/*
 * Converts a hand-built match record into live overs with MatchDataManager.ProcessMatchRecord,
 * then replays every ball through one LiveStats and checks its totals, rates and per-player
 * figures. The first innings is six balls by the home side with one wide, and the second is a
 * single four by the away side, so every expected number can be worked out by hand from the event
 * list. The check inside the loop reads the innings-level figures at the end of the first innings,
 * before the second innings' ball changes them.
 */
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    // LiveStats over balls that MatchDataManager.ProcessMatchRecord builds from a match record,
    // fed to ProcessBallData the way Live plays them back.
    public class LiveStatsTests
    {
        /// <summary>
        /// Fresh ids on each run; the test compares them only with each other, never with fixed
        /// values.
        /// </summary>
        static readonly Guid Home = Guid.NewGuid(), Away = Guid.NewGuid();
        static readonly Guid A = Guid.NewGuid(), C = Guid.NewGuid(), D = Guid.NewGuid(), E = Guid.NewGuid();
        static readonly Guid Bowler = Guid.NewGuid(), HomeBowler = Guid.NewGuid();

        /// <summary>
        /// Every event is put in over 0, so within an innings the Ball number alone orders them;
        /// the three events on ball 3 make one delivery, as C's ball count of 4 below shows.
        /// </summary>
        static MatchRecordEvent Ev(int inning, int ball, MatchRecordEvent.Event type, Guid actor, string detail = null)
        {
            return new MatchRecordEvent { Inning = inning, Over = 0, Ball = ball, EventType = type, MainActor = actor, eventRawDetail = detail };
        }

        /// <summary>
        /// Joins two ids with a bar; the events below pass the batsman first and the bowler second.
        /// </summary>
        static string Detail(Guid first, Guid second)
        {
            return first + "|" + second;
        }

        [Fact]
        public void InningsConvertedFromTheRecordGivesTotalsAndRates()
        {
            Engine.Reset();
            var homeClub = new ClubData { ID = Home, Name = "Home" };
            var awayClub = new ClubData { ID = Away, Name = "Away" };
            // The user's club is the home club, matching HomeClub on the match data below.
            Singleton<UserManager>.Instance.ClubData = homeClub;

            var record = new MatchRecord
            {
                MatchID = Guid.NewGuid(),
                HomeTeam = new TeamData { Club = homeClub },
                AwayTeam = new TeamData { Club = awayClub },
                SelectedEvents = new List<MatchTimeLine>(),
                Events = new List<MatchRecordEvent>
                {
                    Ev(1, 0, MatchRecordEvent.Event.TEAM_BATS_FIRST, Home),
                    Ev(1, 0, MatchRecordEvent.Event.ASSIGN_BOWLER, Bowler),
                    Ev(1, 1, MatchRecordEvent.Event.BATSMAN_DO_1_RUN, A, Detail(A, Bowler)),
                    Ev(1, 2, MatchRecordEvent.Event.BALL_HIT_BOUNDARY, C, Detail(C, Bowler)),
                    Ev(1, 3, MatchRecordEvent.Event.ILLEGAL_BOWLED_BALL_WD, Bowler),
                    Ev(1, 3, MatchRecordEvent.Event.ILLEGAL_BOWLED_BALL_ATK_EXTRA, Guid.Empty),
                    Ev(1, 3, MatchRecordEvent.Event.BATSMAN_DO_0_RUN, C, Detail(C, Bowler)),
                    Ev(1, 4, MatchRecordEvent.Event.BALL_OUT_OF_FIELD, C, Detail(C, Bowler)),
                    Ev(1, 5, MatchRecordEvent.Event.BATSMAN_OUT_BOWL, C, Detail(C, Bowler)),
                    Ev(1, 6, MatchRecordEvent.Event.BATSMAN_DO_2_RUN, D, Detail(D, Bowler)),
                    Ev(2, 1, MatchRecordEvent.Event.BALL_HIT_BOUNDARY, E, Detail(E, HomeBowler)),
                },
            };
            var matchData = new MatchData { ID = record.MatchID, HomeClub = new ClubInfoData { ID = Home } };
            var live = new LiveMatchData();

            MatchDataManager.ProcessMatchRecord(matchData, record, null, live);

            LiveStats stats = live.Stats;
            foreach (LiveOverData over in live.Overs)
            {
                foreach (LiveBallData ball in over.Balls)
                {
                    // Passes which side bats in this ball's innings, so the ball's figures are
                    // credited to HomeStats or AwayStats.
                    stats.ProcessBallData(ball, live.IsHomeTeamBatting(ball.Timeline.Inning));
                    // Only one event has ball 6 in innings 1, so this check runs once, after the
                    // first innings' last ball.
                    if (ball.Timeline.Inning == 1 && ball.Timeline.Ball == 6)
                    {
                        // End of the first innings: the home side batted.
                        Assert.Equal(14, stats.Runs);
                        // After ball 6 there are 14 runs, C's dismissal is the one wicket, and the
                        // target is one run more than the score.
                        Assert.Equal(1, stats.WicketsTaken);
                        Assert.Equal(15, stats.RunsToWin);
                    }
                }
            }

            LiveStats.TeamStats home = stats.HomeStats;
            // Home total: 1 (A) + 4 + 1 (wide) + 0 + 6 + 0 (bowled) + 2 (D) = 14, and the wide is
            // the single extra.
            Assert.Equal(14, home.Runs);
            Assert.Equal(1, home.Extras);
            Assert.Equal(1, home.Boundry4);
            Assert.Equal(1, home.Boundry6);
            Assert.Equal(1, home.WicketsLost);
            Assert.Equal(1, home.BowlOut);
            Assert.Equal(14f, home.RunRate, 3);                          // 14 runs in 1 over
            // Mean of the three batsmen's strike rates: A 1 off 1 = 100, C 10 off 4 = 250, D 2 off
            // 1 = 200.
            Assert.Equal((100f + 250f + 200f) / 3, home.AvgBattingStrikeRate, 3);

            LiveStats.PlayerStats c = stats.GetPlayerStats(C);
            // C scored 4 + 0 + 6 + 0 off balls 2 to 5, with the wide on ball 3 counted once, which
            // gives 10 off 4, or 250 per hundred balls.
            Assert.Equal(10, c.RunsScored);
            Assert.Equal(4, c.BallBatted);
            Assert.Equal(250f, c.StrikeRate, 3);
            Assert.Equal(MatchRecordEvent.Event.BATSMAN_OUT_BOWL, c.OutReason.OutEvent);
            // A was never dismissed, so his out reason reports UNDEFIND.
            Assert.Equal(MatchRecordEvent.Event.UNDEFIND, stats.GetPlayerStats(A).OutReason.OutEvent);

            LiveStats.PlayerStats bowler = stats.GetPlayerStats(Bowler);
            // The 14 runs the bowler conceded split into 13 off the bat and 1 wide.
            Assert.Equal(13, bowler.RunsLost);
            Assert.Equal(1, bowler.ExtraLost);
            Assert.Equal(1, bowler.WicketsTaken);
            Assert.Equal(14f, bowler.Economy, 3);                        // 14 conceded in 6 balls
            // The away side used only this bowler, so its average economy equals his.
            Assert.Equal(14f, stats.AwayStats.AvgEconomyRate, 3);

            // Second innings: the away side chases 15.
            Assert.Equal(4, stats.Runs);
            Assert.Equal(0, stats.WicketsTaken);
            // 15 to win minus the 4 scored leaves 11, and 4 runs off one ball is 24 per six-ball
            // over.
            Assert.Equal(11, stats.RunsToWin);
            Assert.Equal(24f, stats.AwayStats.RunRate, 3);               // 4 runs in 1 ball
        }
    }
}
