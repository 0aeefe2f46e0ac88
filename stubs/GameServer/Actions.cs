// Stand-in game server: the answer to each WebSocket action the game sends. Parameter names and
// reply keys are those of the game's *RequestObject classes and of the code that reads the
// replies (NetworkKeys and the callers); every answer carries "IsSuccess".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    /// <summary>One WebSocket connection: the account it logged in to.</summary>
    public class Session
    {
        public Account Account;
    }

    public class Actions
    {
        delegate Dictionary<string, object> Handler(Account a, JsonObject r, Session s);

        readonly World w;
        readonly string languageDir;
        readonly Dictionary<string, Handler> table = new Dictionary<string, Handler>();
        readonly HashSet<string> beforeLogin = new HashSet<string> { "Authenticate", "RegisterAndLogin", "IsLangUpdate", "IsClubNameExist" };
        static readonly Guid TutorialPlayerID = Guid.Parse("0a88ae4b-edb0-45cc-af81-54099ff38f91");

        public Actions(World world, string languageDir)
        {
            w = world;
            this.languageDir = languageDir;
            Register();
        }

        public Dictionary<string, object> Handle(Session session, string action, JsonObject r)
        {
            if (action == null || !table.TryGetValue(action, out var handler))
                return Fail("Unknown action: " + action);
            Account a = null;
            if (Guid.TryParse(S(r, "default_userID"), out var userId)) w.Accounts.TryGetValue(userId, out a);
            a ??= session.Account;
            if (a == null && !beforeLogin.Contains(action))
                return Fail("Not logged in");
            if (a != null) Tick(a);
            var reply = handler(a, r, session);
            if (!reply.ContainsKey("IsSuccess")) reply["IsSuccess"] = true;
            a ??= session.Account;
            if (a != null)
            {
                // A refusal still carries the state the game reads from this reply, unchanged.
                if (!(bool)reply["IsSuccess"] && action != "Authenticate" && action != "RegisterAndLogin")
                {
                    reply.TryAdd("CurrentInAppItem", IIA(a));
                    foreach (var key in FailKeys.GetValueOrDefault(action) ?? new string[0]) reply.TryAdd(key, State(a, key, r));
                }
                w.UpdateSquad(a.Team);
                w.UpdateAchievements(a);
                reply.TryAdd("UnlockedAchievement", a.Team.User.Achievements.Where(x => x.Value == AchievementStatus.Unlocked).Select(x => x.Key).ToList());
                reply.TryAdd("AchievementProgress", a.Team.User.AchievementProgressData);
            }
            return reply;
        }

        static readonly Dictionary<string, string[]> FailKeys = new Dictionary<string, string[]>
        {
            ["UseHealthPack"] = new[] { "CricketPlayerList" }, ["UseMoralePack"] = new[] { "CricketPlayerList" },
            ["UseRestPack"] = new[] { "CricketSquadData" }, ["SpeedUpRestCycle"] = new[] { "CricketSquadData" }, ["SellPlayer"] = new[] { "CricketSquadData" },
            ["ChangePlayerDetail"] = new[] { "CricketPlayerData" }, ["ExtendPlayerContract"] = new[] { "CricketPlayerData" },
            ["TrainRole"] = new[] { "CricketPlayerData" }, ["TrainSpeciality"] = new[] { "CricketPlayerData" },
            ["RegisterSponsorship"] = new[] { "SignedOption", "EndDate" }, ["UpgradeFacility"] = new[] { "FacilityDoneDate", "StadiumCapacity" },
            ["RushFacility"] = new[] { "FacilityReward" }, ["ChangeClubDetail"] = new[] { "ClubData" }, ["ClaimGiftItem"] = new[] { "ClubData" },
            ["RegisterPromoter"] = new[] { "GiftItem", "PromoterData", "SquadFame" }, ["ClaimDailyCupReward"] = new[] { "DailyCupRewardData", "Feed" },
        };

        object State(Account a, string key, JsonObject r)
        {
            var club = a.Team.Club;
            switch (key)
            {
                case "CricketPlayerList": return (O<List<Guid>>(r, "PlayerList") ?? new List<Guid>()).Select(id => Player(a, id)).Where(p => p != null).ToList();
                case "CricketSquadData": return a.Team.Squad;
                case "CricketPlayerData": return Player(a, G(r, "PlayerID")) ?? a.Team.Squad.Players[0];
                case "SignedOption": return (int)club.SponsorshipSigned;
                case "EndDate": return club.SponsorshipEndDate;
                case "FacilityDoneDate": return club.FacilityUpgradeDoneDate;
                case "StadiumCapacity": return club.StadiumCapacity;
                case "FacilityReward": return a.FacilityRewards;
                case "ClubData": return club;
                case "GiftItem": return club.GiftItem;
                case "PromoterData": return club.Promoter;
                case "SquadFame": return a.Team.Squad.SquadFame;
                case "DailyCupRewardData": return club.DailyCupRewardData;
                default: return a.Feed;
            }
        }

        /// <summary>What time has done since the last request: matches, condition, upgrades, the market, the day's training count, cup quests.</summary>
        void Tick(Account a)
        {
            w.Settle(a);
            w.CheckUpgrade(a.Team);
            w.UpdateSquad(a.Team);
            w.RefreshMarket(a);
            if (a.TrainingDay != World.Now.Date) { a.Team.Squad.TrainingCount = 0; a.TrainingDay = World.Now.Date; }
            var club = a.Team.Club;
            if (club.DailyCupRewardData.Count == 0 || club.DailyCupRewardData[0].ValidDate <= World.Now)
            {
                club.CupDailyWin = 0;
                a.CupQuests = 0;
                club.DailyCupRewardData = new List<DailyCupReward> { CupQuest(a) };
            }
            PayCups(a);
        }

        /// <summary>
        /// The day's one current cup quest, as the client reads it: the seed's quests in turn (after the last, the first
        /// again), its wins counted from when it became current.
        /// </summary>
        DailyCupReward CupQuest(Account a)
        {
            var quests = w.Seed["DailyCupQuests"].AsArray();
            var quest = quests[a.CupQuests % quests.Count].Deserialize<DailyCupReward>(World.Json);
            quest.id = World.Id(a.Team.Club.ID + "/quest/" + World.Now.Date.Ticks + "/" + a.CupQuests);
            quest.ValidDate = World.Now.Date.AddDays(1);
            return quest;
        }

        // ---------------------------------------------------------------- helpers

        static Dictionary<string, object> R(params (string, object)[] items)
        {
            var d = new Dictionary<string, object>();
            foreach (var (k, v) in items) d[k] = v;
            return d;
        }

        /// <summary>A failure: IsSuccess false and an Error object shaped as a .NET exception, which the game reads both as a token with values and as an Exception.</summary>
        public static Dictionary<string, object> Fail(string message, params (string, object)[] items)
        {
            var d = R(items);
            d["IsSuccess"] = false;
            d["Error"] = new Dictionary<string, object>
            {
                ["ClassName"] = "System.Exception", ["Message"] = message, ["Data"] = null, ["InnerException"] = null, ["HelpURL"] = null,
                ["StackTraceString"] = null, ["RemoteStackTraceString"] = null, ["RemoteStackIndex"] = 0, ["ExceptionMethod"] = null,
                ["HResult"] = -2146233088, ["Source"] = "GameServer",
            };
            return d;
        }

        static string S(JsonObject r, string k)
        {
            var n = r?[k];
            return n == null ? null : n.GetValueKind() == JsonValueKind.String ? (string)n : n.ToJsonString();
        }

        static Guid G(JsonObject r, string k) => Guid.TryParse(S(r, k), out var g) ? g : Guid.Empty;

        static int I(JsonObject r, string k) => int.TryParse(S(r, k), out var i) ? i : 0;

        static T O<T>(JsonObject r, string k) => r?[k] == null ? default : r[k].Deserialize<T>(World.Json);

        static object IIA(Account a) => new
        {
            Cash = Math.Floor(a.Team.User.money), Token = a.Team.User.goldCoin, HealthPacks = a.Team.User.healthPacks,
            MoralePacks = a.Team.User.moralePacks, RecoveryPacks = a.Team.User.recoveryPacks,
        };

        static bool Pay(Account a, int tokens, decimal cash = 0)
        {
            var u = a.Team.User;
            if (u.goldCoin < tokens || u.money < cash) return false;
            u.goldCoin -= tokens;
            u.money -= cash;
            return true;
        }

        PlayerData Player(Account a, Guid id) => a.Team.Squad.Players.FirstOrDefault(p => p.ID == id);

        Team TeamOf(Guid playerId) => w.Teams.Values.FirstOrDefault(t => t.Squad.Players.Any(p => p.ID == playerId));

        MatchData Fresh(MatchData m)
        {
            m.HomeClub = w.Info(m.HomeClub.ID);
            m.AwayClub = w.Info(m.AwayClub.ID);
            m.UTCTime = m.Time;
            return m;
        }

        MatchData FindMatch(Account a, Guid id) =>
            a.League.Matches.FirstOrDefault(m => m.ID == id) ?? (w.Records.TryGetValue(id, out var p) ? p.Match : null);

        int Cfg(string blob, string key) => (int)w.Config[blob][key];

        // ---------------------------------------------------------------- replies built from the world

        Dictionary<string, object> Login(Account a)
        {
            // The game's timer asks only for rewards still to come; those that fell due while away are given at the log-in.
            w.CollectFacilityRewards(a);
            var cfg = w.Config;
            var game = cfg["GameConfig"].DeepClone().AsObject();
            game["ServerTime"] = World.Now;
            var daily = new
            {
                rewardIndex = a.DailyIndex,
                RewardConfig = cfg["DailyRewards"].AsArray().Select((x, i) => (i, x)).ToDictionary(x => x.i, x => x.x.DeepClone()),
                ClamedReward = a.DailyClaimedDay == World.Now.Date,
            };
            var reply = R(("Code", 1), ("Detail", "Login success"),
                ("GameConfig", game), ("ServerTime", World.Now), ("UserData", a.Team.User), ("ClubData", a.Team.Club),
                ("CricketSquadData", a.Team.Squad), ("FacilityReward", a.FacilityRewards), ("DailyReward", daily));
            foreach (var key in new[] { "PositionData", "TacticData", "SpecialityData", "BaseCA", "QualityStarPercentIncreasePerLevel",
                "LiveMatchConfig", "InAppItemData", "TrainingConfig", "TVRightsConfig", "SponsorshipDetails", "AchievementDetails",
                "GroundConfig", "BaseMoneyPerLeagueLevel", "WinBonusModifier", "ClubFameConfig", "PromoterConfig", "SquadConfig" })
                reply[key] = w.CfgNode(key);
            return reply;
        }

        object TeamData(Team t, Played p) => new
        {
            t.User, t.Club, t.Squad,
            MatchRating = p.Rating.Where(x => p.Stats[x.Key].Club == t.Club.ID).ToDictionary(x => x.Key, x => x.Value),
            TrainBonus = w.Accounts.Values.FirstOrDefault(a => a.Team == t)?.Bonus.ToDictionary(x => x.Key, x => x.Value.Bonus)
                ?? w.Seed["Drills"].AsObject().ToDictionary(x => x.Key, x => 0),
        };

        object TeamStats(Played p, Guid club, bool won)
        {
            int i = p.Batting[0] == club ? 0 : 1;
            var mine = p.Stats.Where(x => x.Value.Club == club).ToList();
            var batted = mine.Where(x => x.Value.BallBatted > 0).ToList();
            var bowled = mine.Where(x => x.Value.BallsBowled > 0).ToList();
            return new
            {
                Runs = p.Runs[i], WicketsLost = p.Wickets[i], Extras = p.Extras[i],
                Boundry4 = mine.Sum(x => x.Value.Scored4), Boundry6 = mine.Sum(x => x.Value.Scored6),
                Thirties = mine.Count(x => x.Value.RunsScored >= 30), Centuries = mine.Count(x => x.Value.RunsScored >= 100),
                BowlOut = mine.Sum(x => x.Value.Bowled),
                RunRate = (float)Math.Round(p.Runs[i] * 6.0 / Math.Max(1, p.Balls[i]), 2),
                AvgBattingStrikeRate = batted.Count == 0 ? 0 : (float)Math.Round(batted.Average(x => x.Value.RunsScored * 100.0 / x.Value.BallBatted), 2),
                AvgEconomyRate = bowled.Count == 0 ? 0 : (float)Math.Round(bowled.Average(x => x.Value.RunsLost * 6.0 / x.Value.BallsBowled), 2),
                Result = won ? "WinNormal" : "Lose",
                playTime = new { Inning = i + 1, Over = (p.Balls[i] - 1) / 6, Ball = (p.Balls[i] - 1) % 6 + 1 },
                PlayersStats = mine.ToDictionary(x => x.Key, x => (object)new
                {
                    x.Value.BallBatted, x.Value.CatchBallMidAir, x.Value.RunsLost, x.Value.ExtraLost, x.Value.RunsScored,
                    x.Value.Scored4, x.Value.Scored6, x.Value.WicketsTaken,
                    Economy = x.Value.BallsBowled == 0 ? 0f : (float)Math.Round(x.Value.RunsLost * 6.0 / x.Value.BallsBowled, 2),
                    StrikeRate = x.Value.BallBatted == 0 ? 0f : (float)Math.Round(x.Value.RunsScored * 100.0 / x.Value.BallBatted, 2),
                    IsInjured = false,
                    OutReason = new { OutEvent = x.Value.OutEvent, AdditionalActors = x.Value.OutBy },
                }),
            };
        }

        object Report(Played p, bool isNew)
        {
            var m = p.Match;
            bool homeWon = p.Runs[p.Batting[0] == m.HomeClub.ID ? 0 : 1] > p.Runs[p.Batting[0] == m.HomeClub.ID ? 1 : 0];
            return new
            {
                isNewMatchReport = isNew, homeBatFirst = p.Batting[0] == m.HomeClub.ID, manOfMatch = p.ManOfMatch, matchID = m.ID,
                homeTeam = TeamData(p.Home, p), awayTeam = TeamData(p.Away, p), m.SeasonDay, hilightData = p.Highlights,
                homeStats = TeamStats(p, m.HomeClub.ID, homeWon), awayStats = TeamStats(p, m.AwayClub.ID, !homeWon),
                HomeAchievementProgress = new List<object>(), AwayAchievementProgress = new List<object>(),
            };
        }

        object Record(Played p) => new
        {
            MatchID = p.Match.ID, HomeTeam = TeamData(p.Home, p), AwayTeam = TeamData(p.Away, p), p.Events,
            SelectedEvents = p.Selected, ManOfMatch = p.ManOfMatch, BallVisualizationData = new List<object>(),
        };

        object Reward(Played p, Team t) => w.Reward(p.Match.MatchDone ? p.Match : ScoreOf(p), t);

        // A match still being shown live has its result already; rewards are reckoned from it.
        MatchData ScoreOf(Played p)
        {
            var m = p.Match;
            int home = p.Batting[0] == m.HomeClub.ID ? 0 : 1;
            return new MatchData { ID = m.ID, HomeClub = m.HomeClub, AwayClub = m.AwayClub, HomeScore = p.Runs[home], AwayScore = p.Runs[1 - home] };
        }

        object HomeClub(Team t) => new
        {
            ClubID = t.Club.ID, ClubName = t.Club.Name, EmblemData = t.Club.Emblems[t.Club.ActiveEmblemID],
            ClubCA = t.Squad.AverageCAForLineup, ClubPercentCA = t.Squad.CAScore, ClubStar = t.Squad.CAStar,
            MatchHistories = w.History(t.Club.ID), ClubFame = w.Fame(t), WorldRanking = (long)w.WorldRank(t),
        };

        object PreviewClub(Team t)
        {
            var lineup = w.LineUpPlayers(t.Squad).ToList();
            var batters = lineup.Where(p => t.Squad.Batters.Take(6).Contains(p.ID)).ToList();
            var entry = w.Accounts.Values.Select(a => a.League).Where(l => l.Clubs.Contains(t.Club.ID)).Select(l => w.Standing(l).FirstOrDefault(e => e.Club == t.Club.ID)).FirstOrDefault();
            var best = lineup.OrderByDescending(p => p.CA).FirstOrDefault();
            return new
            {
                ClubID = t.Club.ID, ClubName = t.Club.Name, EmblemData = t.Club.Emblems[t.Club.ActiveEmblemID], JerseyData = t.Club.Jerseys[t.Club.ActiveJersey],
                FormationRegular = t.Squad.LineUp.Where(u => u.Role == SquadRole.Lineup).Select(u => u.RegularLineUp).ToList(),
                FormationPowerplay = t.Squad.LineUp.Where(u => u.Role == SquadRole.Lineup).Select(u => u.PowerPlayLineUp).ToList(),
                ClubCA = t.Squad.AverageCAForLineup, ClubNetRR = entry == null ? 0 : World.NetRunRate(entry),
                AverageCAFromBatsmans = batters.Count == 0 ? 0 : batters.Average(p => p.CA),
                AverageCAFromFielders = lineup.Count == 0 ? 0 : lineup.Average(p => p.CA),
                Nationality = t.User.Nationality, ManagerLevel = t.User.Managerlevel, ManagerName = t.Club.ManagerName,
                ManagerFacebookID = w.Accounts.Values.FirstOrDefault(a => a.Team == t)?.FBID ?? "",
                BestBowlerStrikeRate = t.Squad.Players.Where(p => t.Squad.Bolwers.Contains(p.ID)).Select(p => (float)p.WicketCounts / Math.Max(1, p.MatchPlays)).DefaultIfEmpty(0).Max(),
                TopPlayerRating = best == null ? 0 : (float)Math.Round(w.Percent(best.CA, t.Club.ClubLevel) / 10, 1),
                BestQualityPlayer = best, BestQualityBatsman = batters.OrderByDescending(p => p.CA).FirstOrDefault(), TopRatedPlayer = best,
                MatchHistories = w.History(t.Club.ID), ClubFame = w.Fame(t), WorldRanking = (long)w.WorldRank(t),
            };
        }

        object PlayerView(PlayerData p, string clubName, int level)
        {
            float Group(int from) => World.AttributeNames.Skip(from).Take(5).Sum(n => p.Attributes.GetValueOrDefault(n));
            float pct = w.Percent(p.CA, level);
            var view = new Dictionary<string, object>
            {
                ["ID"] = p.ID, ["FirstName"] = p.FirstName, ["LastName"] = p.LastName, ["ClubName"] = clubName, ["Age"] = p.Age,
                ["Nationality"] = p.Nationality, ["CAStar"] = World.Stars(pct), ["CAScore"] = (float)Math.Round(pct, 1), ["CARating"] = p.CA,
                ["Speciality"] = p.SpecialityID, ["IsInjured"] = p.IsInjured, ["injuryDate"] = p.injuryDate, ["injuryRecoveryDate"] = p.injuryRecoveryDate,
                ["injuryDay"] = Math.Max(0, (int)Math.Ceiling((p.injuryRecoveryDate - World.Now).TotalDays)), ["injuryName"] = p.InjuryID == 0 ? "" : "Strain",
                ["Morale"] = Math.Clamp((int)Math.Ceiling(p.Morale / 20.0), 1, 5), ["Condition"] = (int)Math.Round(p.Condition),
                ["AttackCAScore"] = (float)Math.Round(w.Percent(Group(0) * 3, level), 1), ["DefenseCAScore"] = (float)Math.Round(w.Percent(Group(5) * 3, level), 1),
                ["PhysicalCAScore"] = (float)Math.Round(w.Percent(Group(10) * 3, level), 1),
                ["AttackCARating"] = Group(0), ["DefenseCARating"] = Group(5), ["PhysicalCARating"] = Group(10),
                ["Roles"] = p.Roles, ["ContractDuration"] = p.ContractDuration, ["MarketValue"] = p.MarketValue, ["Wage"] = p.Wage,
                ["SaleNow"] = p.SellingPrice, ["Stats"] = p.Stats,
            };
            foreach (var n in World.AttributeNames) view[n] = p.Attributes.GetValueOrDefault(n);
            return view;
        }

        object CompareData(Team t)
        {
            var entry = w.Accounts.Values.Select(a => a.League).Where(l => l.Clubs.Contains(t.Club.ID)).Select(l => (l, w.Standing(l))).FirstOrDefault();
            return new
            {
                ActiveJersey = t.Club.Jerseys[t.Club.ActiveJersey], ActiveEmblem = t.Club.Emblems[t.Club.ActiveEmblemID], ClubName = t.Club.Name,
                CAScore = t.Squad.AverageCAForLineup, t.Club.FoundedDate, LeagueLevel = t.Club.ClubLevel, t.Club.ManagerName, Nationality = t.Club.Country,
                Location = t.Club.City, Cash = t.User.money, Stadium = t.Club.StadiumName, t.Club.StadiumCapacity, t.Club.FanClub,
                AverageAge = t.Squad.Players.Count == 0 ? 0 : (float)t.Squad.Players.Average(p => p.Age),
                TeamValue = t.Squad.Players.Sum(p => p.MarketValue), Form = w.History(t.Club.ID),
                CurrentPosition = entry.Item2 == null ? 0 : 1 + entry.Item2.FindIndex(e => e.Club == t.Club.ID),
                Squad = t.Squad, t.User.ActiveAchievementSticker, ClubFame = w.Fame(t), WorldRanking = (long)w.WorldRank(t),
                FBID = w.Accounts.Values.FirstOrDefault(a => a.Team == t)?.FBID ?? "",
            };
        }

        /// <summary>The whole reply is the client's FixtureData; out of season every list is empty.</summary>
        Dictionary<string, object> Fixture(Account a)
        {
            var club = a.Team.Club.ID;
            bool season = a.Team.Club.Competitives.ContainsKey(CompetitiveType.League);
            var all = season ? a.League.Matches.Select(Fresh).OrderBy(m => m.Time).ToList() : new List<MatchData>();
            return R(("MyFixture", all.Where(m => m.HomeClub.ID == club || m.AwayClub.ID == club).ToList()), ("FriendFixture", new List<MatchData>()), ("LeagueFixture", all));
        }

        object Jerseys(bool freeOnly)
        {
            var parts = w.Seed["Jersey"]["Parts"].AsObject();
            return parts.ToDictionary(x => x.Key, x => x.Value.AsArray().Where(n => !freeOnly || (int)n[1] == 0)
                .Select(n => new { ID = (string)n[0], PartType = x.Key, TokenPrice = (int)n[1], AvailableForRandom = true, FreeCustomize = (int)n[1] == 0 }).ToList());
        }

        object Emblems(bool freeOnly)
        {
            var parts = w.Seed["Emblem"]["Parts"].AsObject();
            return parts.ToDictionary(x => x.Key == "SymbolColour" ? "SymbolColor" : x.Key, x => x.Value.AsArray().Where(n => !freeOnly || (int)n[1] == 0)
                .Select(n => new { ID = (string)n[0], PartType = x.Key, TokenPrice = (int)n[1], AvailableForRandom = true, FreeCustomize = (int)n[1] == 0 }).ToList());
        }

        List<ClubJerseyData> PremiumJerseys() => w.Seed["Jersey"]["Premium"].AsArray().Select(n => new ClubJerseyData
        {
            ID = (string)n["ID"], Name = (string)n["Name"], TokenPrice = (int)n["TokenPrice"], FameToUnlock = (int)n["FameToUnlock"],
            TeamPrimaryColor = (string)n["Primary"], TeamSecondaryColer = (string)n["Secondary"], IsPremium = true,
        }).ToList();

        List<ClubEmblemData> PremiumEmblems() => w.Seed["Emblem"]["Premium"].AsArray().Select(n => new ClubEmblemData
        {
            ID = (string)n["ID"], Name = (string)n["Name"], TokenPrice = (int)n["TokenPrice"], FameToUnlock = (int)n["FameToUnlock"], IsPremium = true,
        }).ToList();

        int PartsPrice(string kind, string[] parts) =>
            (parts ?? new string[0]).Sum(id => w.Seed[kind]["Parts"].AsObject().SelectMany(x => x.Value.AsArray()).Where(n => (string)n[0] == id).Select(n => (int)n[1]).FirstOrDefault());

        /// <summary>Cup windows run back to back, each cup's from its OffsetMinutes past the hour; a cup's ID names its current window.</summary>
        List<(Guid Id, string Name, DateTime Start, DateTime End)> CupWindows(DateTime at) =>
            w.Seed["Cups"].AsArray().Select(c =>
            {
                var offset = TimeSpan.FromMinutes((int?)c["OffsetMinutes"] ?? 0);
                var start = World.Floor(at - offset, TimeSpan.FromHours((int)c["Hours"])) + offset;
                var window = (World.Id((string)c["Name"] + "/" + start.Ticks), (string)c["Name"], start, start.AddHours((int)c["Hours"]));
                w.CupWindows[window.Item1] = (window.Item2, window.Item4);
                return window;
            }).ToList();

        /// <summary>Points in one cup window (played, won, lost, points, runs, daily wins): the player's from its games, the other clubs' drawn once per window.</summary>
        Dictionary<Guid, int[]> CupTable(Account a, Guid cupId)
        {
            if (!w.CupPoints.TryGetValue(cupId, out var table)) w.CupPoints[cupId] = table = new Dictionary<Guid, int[]>();
            foreach (var club in a.League.Clubs.Where(c => c != a.Team.Club.ID && !table.ContainsKey(c)))
            {
                var rng = World.Rng(cupId, club.ToString());
                int played = rng.Next(1, 5), won = rng.Next(played + 1);
                table[club] = new[] { played, won, played - won, won * 3, rng.Next(100, 160) * played, won };
            }
            table.TryAdd(a.Team.Club.ID, new int[6]);
            return table;
        }

        static List<Guid> Ranked(Dictionary<Guid, int[]> table) => table.OrderByDescending(x => x.Value[3]).ThenByDescending(x => x.Value[4]).Select(x => x.Key).ToList();

        int Payout(int place) => w.Seed["CupPayout"].AsArray().Where(r => (int)r["Rank"] == place).Select(r => (int)r["Reward"]).FirstOrDefault();

        /// <summary>Ended cup windows the player took part in become unclaimed rewards.</summary>
        void PayCups(Account a)
        {
            foreach (var (cup, table) in w.CupPoints)
            {
                if (!table.TryGetValue(a.Team.Club.ID, out var mine) || mine[0] == 0 || a.PaidCups.Contains(cup)) continue;
                if (!w.CupWindows.TryGetValue(cup, out var info) || info.End > World.Now) continue;
                int place = 1 + Ranked(table).IndexOf(a.Team.Club.ID);
                a.PaidCups.Add(cup);
                a.Team.Club.UnclaimedRewards.Add(new UnclaimedCupReward
                {
                    RewardId = World.Id(cup + "/reward/" + a.Team.Club.ID), AddedTime = World.Now, CupName = info.Name, Place = place, Tokens = Payout(place),
                });
            }
        }

        /// <summary>The tutorial's two matches against the first other club; the first until one is confirmed, then the second.</summary>
        Played TutorialMatch(Account a, int index)
        {
            var id = World.Id(a.Team.Club.ID + "/tutorial-match/" + index);
            if (w.Records.TryGetValue(id, out var p)) return p;
            var now = World.Now;
            var m = new MatchData { LeagueType = CompetitiveType.League, ID = id, HomeClub = w.Info(a.Team.Club.ID), AwayClub = w.Info(a.League.Clubs[1]), SeasonDay = 1, Time = now, UTCTime = now };
            return w.Play(m);
        }

        PlayerData TutorialPlayer()
        {
            var p = w.MakePlayer(TutorialPlayerID, World.Rng(TutorialPlayerID), null, null, null, 22, 0, "AR", "", 300);
            p.TokenPrice = 29;
            p.MarketValue = 812.5m;
            return p;
        }

        /// <summary>Puts a player into the squad on the first free reserve place.</summary>
        bool Sign(Account a, PlayerData p)
        {
            var squad = a.Team.Squad;
            var free = Enumerable.Range(0, 10).Select(i => SquadRole.Reserve1 + i).FirstOrDefault(r => squad.LineUp.All(u => u.Role != r));
            if (squad.Players.Count >= Cfg("GameConfig", "MaxPlayerInSquad") || squad.LineUp.Any(u => u.Role == free)) return false;
            p.ShirtNumber = Enumerable.Range(1, 99).First(n => squad.Players.All(x => x.ShirtNumber != n));
            squad.Players.Add(p);
            squad.LineUp.Add(new UnitLineUp { PlayerID = p.ID, Role = free });
            w.Count(a, "Scout");
            return true;
        }

        // ---------------------------------------------------------------- the actions

        void On(string name, Handler h) => table[name] = h;

        void Register()
        {
            // J2: language, login, registration
            On("IsLangUpdate", (a, r, s) =>
            {
                string id = S(r, "LangID"), version = S(r, "Version");
                string file = id == null || !Directory.Exists(languageDir) ? null
                    : Directory.GetFiles(languageDir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == id && !f.EndsWith(".meta"));
                if (file == null) return R(("IsUpdate", false));
                var lang = JsonNode.Parse(File.ReadAllText(file)).AsObject();
                if ((string)lang["Version"] == version) return R(("IsUpdate", false));
                return R(("IsUpdate", true), ("Data", lang["Localization"].DeepClone()), ("LangID", (string)lang["LangID"]), ("Version", (string)lang["Version"]));
            });
            On("Authenticate", (a, r, s) =>
            {
                string uid = S(r, "UID"), fb = S(r, "FBID");
                var found = string.IsNullOrEmpty(fb) ? null : w.Accounts.Values.FirstOrDefault(x => x.FBID == fb);
                found ??= w.Accounts.Values.FirstOrDefault(x => x.Devices.Contains(uid));
                if (found == null) return Fail("No account is registered for this device: " + uid, ("Code", 0), ("Detail", "Not registered"));
                if (!string.IsNullOrEmpty(fb) && found.FBID == null) { found.FBID = fb; found.Team.User.BindFBID = true; }
                if (!found.Devices.Contains(uid)) found.Devices.Add(uid);
                s.Account = found;
                Tick(found);
                if (found.Counters.GetValueOrDefault("LoginDay") != World.Now.DayOfYear)
                {
                    found.Counters["LoginDay"] = World.Now.DayOfYear;
                    found.Team.Squad.ManagerFame += (int)w.Config["ClubFameConfig"]["FameAddForManagerLogin"];
                }
                return Login(found);
            });
            On("RegisterAndLogin", (a, r, s) =>
            {
                string uid = S(r, "UID"), fb = S(r, "FBID"), name = S(r, "ClubName")?.Trim();
                var existing = w.Accounts.Values.FirstOrDefault(x => x.Devices.Contains(uid));
                if (existing != null) { s.Account = existing; return Login(existing); }
                if (string.IsNullOrEmpty(name) || w.Teams.Values.Any(t => string.Equals(t.Club.Name, name, StringComparison.OrdinalIgnoreCase)))
                    return Fail("The club name is taken or empty: " + name, ("Code", 0), ("Detail", "Club name taken"));
                string key = uid + "/" + World.Now.Ticks;
                var account = w.NewAccount(World.Id("user/" + key), World.Id("club/" + key), World.Id("squad/" + key), S(r, "ManagerName"),
                    S(r, "Nation"), name, S(r, "City"), S(r, "StadiumName"), S(r, "Nation"), World.Id("league/" + key));
                account.Devices.Add(uid);
                if (!string.IsNullOrEmpty(fb)) { account.FBID = fb; account.Team.User.BindFBID = true; }
                s.Account = account;
                Tick(account);
                return Login(account);
            });
            On("IsClubNameExist", (a, r, s) =>
            {
                string name = S(r, "clubName")?.Trim() ?? "";
                return R(("Exist", w.Teams.Values.Any(t => string.Equals(t.Club.Name, name, StringComparison.OrdinalIgnoreCase))));
            });
            On("GetCustomJerseyParts", (a, r, s) => R(("JerseyParts", Jerseys(false))));
            On("GetFreeCustomJerseyParts", (a, r, s) => R(("JerseyParts", Jerseys(true))));
            On("GetCustomEmblemParts", (a, r, s) => R(("EmblemParts", Emblems(false))));
            On("GetFreeCustomEmblemParts", (a, r, s) => R(("EmblemParts", Emblems(true))));
            On("GetPremuimJersey", (a, r, s) => R(("PremiumJerseys", PremiumJerseys())));
            On("GetPremuimEmblem", (a, r, s) => R(("PremiumEmblems", PremiumEmblems())));
            On("GetSquadData", (a, r, s) => R(("CricketSquadData", a.Team.Squad)));
            On("CheckFacilityReward", (a, r, s) =>
            {
                w.CollectFacilityRewards(a);
                return R(("CurrentInAppItem", IIA(a)), ("FacilityReward", a.FacilityRewards));
            });
            On("TutorialCheckPoint", (a, r, s) => { a.Team.User.TutorialCheckPoint = S(r, "Milestone"); return R(); });

            // J4, J12, J14, J15: fixtures, previews, reports, live matches
            On("GetFixture", (a, r, s) => Fixture(a));
            On("GetTutorialFixture", (a, r, s) =>
            {
                var matches = new List<MatchData> { Fresh(TutorialMatch(a, 0).Match), Fresh(TutorialMatch(a, 1).Match) };
                return R(("MyFixture", matches), ("FriendFixture", new List<MatchData>()), ("LeagueFixture", matches));
            });
            On("GetMatchData", (a, r, s) =>
                R(("MatchDataList", (O<List<Guid>>(r, "MatchIDList") ?? new List<Guid>()).Select(id => FindMatch(a, id)).Where(m => m != null).Select(Fresh).ToList())));
            On("GetHomePageMatchPreview", (a, r, s) => HomePreview(a, FindMatch(a, G(r, "MatchID"))));
            On("GetTutorialHomePageMatchPreview", (a, r, s) => HomePreview(a, FindMatch(a, G(r, "MatchID")) ?? TutorialMatch(a, Math.Min(1, a.TutorialMatches)).Match));
            On("GetMatchPreview", (a, r, s) =>
            {
                var m = FindMatch(a, G(r, "MatchID"));
                if (m == null) return Fail("No such match");
                return R(("MatchPreviewData", new { MatchID = m.ID, MatchType = m.LeagueType, m.Time, HomeClub = PreviewClub(w.Teams[m.HomeClub.ID]), AwayClub = PreviewClub(w.Teams[m.AwayClub.ID]) }));
            });
            On("GetMatchReport", (a, r, s) =>
            {
                var m = FindMatch(a, G(r, "MatchID"));
                if (m == null || !m.MatchDone || !w.Records.TryGetValue(m.ID, out var p)) return Fail("The match has no report yet");
                bool isNew = !m.ReportSeen && (m.HomeClub.ID == a.Team.Club.ID || m.AwayClub.ID == a.Team.Club.ID);
                if (isNew) m.ReportSeen = true;
                return R(("MatchReportData", Report(p, isNew)), ("MatchRewardData", w.Reward(m, G(r, "ClubID") == m.AwayClub.ID ? p.Away : p.Home)), ("IsNewMatchReport", isNew));
            });
            On("GetLiveMatchResult", (a, r, s) =>
            {
                var m = FindMatch(a, G(r, "MatchID"));
                if (m == null || !w.Records.TryGetValue(m.ID, out var p)) return Fail("The match has not started");
                var mine = m.AwayClub.ID == a.Team.Club.ID ? p.Away : p.Home;
                return R(("MatchResultData", Record(p)), ("MatchRewardData", Reward(p, mine)), ("MatchReportData", Report(p, true)));
            });
            On("GetTutorialMatchResult", (a, r, s) =>
            {
                var p = TutorialMatch(a, Math.Min(1, a.TutorialMatches));
                return R(("MatchResultData", Record(p)), ("MatchRewardData", Reward(p, p.Home)), ("MatchReportData", Report(p, true)));
            });
            On("ConfirmLiveMatch", (a, r, s) =>
            {
                // The game confirms the end of the live match it showed: the club's match that has been played is over.
                var club = a.Team.Club.ID;
                foreach (var m in a.League.Matches.Where(m => !m.MatchDone && w.Records.ContainsKey(m.ID) && (m.HomeClub.ID == club || m.AwayClub.ID == club)).ToList())
                    w.Finish(m);
                a.Team.Squad.ManagerFame += (int)w.Config["ClubFameConfig"]["FameAddForManagerWatchLiveMatch"];
                if (S(r, "isTutorialMatch") == "true") a.TutorialMatches++;
                return R(("CricketSquadData", a.Team.Squad), ("ClubData", a.Team.Club), ("CurrentInAppItem", IIA(a)));
            });
            On("ShowTournamentRewardDone", (a, r, s) => { a.Team.Club.ShowTournamentRewardDone = true; return R(); });
            On("GetLeagueStanding", (a, r, s) =>
            {
                var table = w.Standing(a.League);
                return R(("LeagueStandingData", new
                {
                    ClubDetail = table.Select((e, i) => new
                    {
                        ClubID = e.Club, EmblemData = w.Info(e.Club).EmblemData, ClubName = w.Teams[e.Club].Club.Name, MatchPlayed = e.Played,
                        e.Won, Tied = 0, e.Lost, NetRunRate = World.NetRunRate(e), e.Points, Form = e.Form.AsEnumerable().Reverse().Take(5).ToList(),
                        CurrentPosition = i + 1, PositionChange = 0,
                    }).ToList(),
                }));
            });
            On("GetLeagueData", (a, r, s) => R(("LeagueData", new
            {
                ID = a.League.ID.ToString(),
                Clubs = a.League.Clubs.Select(c => new { ID = c.ToString(), w.Teams[c].Club.Name, IsHuman = w.Teams[c].IsHuman }).ToList(),
            })));
            On("GetMatchConstraint", (a, r, s) =>
            {
                var m = FindMatch(a, G(r, "MatchID"));
                if (m == null) return Fail("No such match");
                var clubs = new[] { m.HomeClub.ID, m.AwayClub.ID };
                return R(("ReservedTime", a.League.Matches.Where(x => x.ID != m.ID && (clubs.Contains(x.HomeClub.ID) || clubs.Contains(x.AwayClub.ID))).Select(x => x.Time).ToList()));
            });
            On("ChangeMatchTime", (a, r, s) =>
            {
                var m = FindMatch(a, G(r, "MatchID"));
                if (!DateTimeOffset.TryParse(S(r, "Time"), null, System.Globalization.DateTimeStyles.AssumeUniversal, out var time)) return Fail("Bad time");
                var lockMinutes = Cfg("LiveMatchConfig", "DisableRequestBeforeMatchStartInMinute");
                if (m == null || w.Records.ContainsKey(m.ID) || m.Time.AddMinutes(-lockMinutes) <= World.Now || time.UtcDateTime <= World.Now.AddMinutes(lockMinutes))
                    return Fail("The match can no longer be moved");
                if (!Pay(a, Cfg("GameConfig", "TokenCostForChangeMatchTime"))) return Fail("Not enough tokens");
                m.Time = m.UTCTime = World.Floor(time.UtcDateTime, TimeSpan.FromSeconds(1));
                return R(("CurrentInAppItem", IIA(a)));
            });

            // J5, J6: squad and players
            On("UpdateSquadData", (a, r, s) =>
            {
                var squad = a.Team.Squad;
                var formation = O<List<UnitLineUp>>(r, "Formation") ?? new List<UnitLineUp>();
                var sub = O<Dictionary<string, List<Guid>>>(r, "SubSquad") ?? new Dictionary<string, List<Guid>>();
                var ids = squad.Players.Select(p => p.ID).ToHashSet();
                if (formation.Any(u => !ids.Contains(u.PlayerID)) || formation.Select(u => u.PlayerID).Distinct().Count() != formation.Count
                    || sub.Values.Any(l => l.Any(id => !ids.Contains(id))))
                    return Fail("The squad names players who are not in it");
                foreach (var missing in squad.Players.Where(p => formation.All(u => u.PlayerID != p.ID)))
                {
                    var role = Enumerable.Range(0, 10).Select(i => SquadRole.Reserve1 + i).First(x => formation.All(u => u.Role != x));
                    formation.Add(new UnitLineUp { PlayerID = missing.ID, Role = role });
                }
                squad.LineUp = formation;
                if (sub.TryGetValue("BattingList", out var bat)) squad.Batters = bat;
                if (sub.TryGetValue("BowlerList", out var bowl)) squad.Bolwers = bowl;
                if (sub.TryGetValue("WicketKeeperList", out var keep)) squad.WicketKeepers = keep;
                var tactics = O<Dictionary<Guid, string>>(r, "Tactics");
                if (tactics != null) squad.NewTactics = tactics;
                return R(("CricketSquadData", squad));
            });
            On("GetPlayerView", (a, r, s) =>
            {
                var id = G(r, "playerID");
                var owner = w.Teams.GetValueOrDefault(G(r, "clubID"));
                var p = owner?.Squad.Players.FirstOrDefault(x => x.ID == id);
                if (p == null) { owner = TeamOf(id); p = owner?.Squad.Players.First(x => x.ID == id); }
                p ??= a.Market.FirstOrDefault(x => x.ID == id);
                if (p == null) return Fail("No such player");
                return R(("PlayerView", PlayerView(p, owner?.Club.Name ?? "", a.Team.Club.ClubLevel)));
            });
            On("ChangePlayerDetail", (a, r, s) =>
            {
                var p = Player(a, G(r, "PlayerID"));
                if (p == null) return Fail("No such player");
                int shirt = I(r, "ShirtNumber");
                // A swap of shirt numbers is two requests (the other player's, then this one's); the number alone is free.
                string first = S(r, "FirstName") ?? p.FirstName, last = S(r, "LastName") ?? p.LastName, nation = S(r, "Nationality") ?? p.Nationality;
                bool renamed = first != p.FirstName || last != p.LastName || nation != p.Nationality;
                if (renamed && !Pay(a, Cfg("GameConfig", "TokenCostForChangePlayerDetail"))) return Fail("Not enough tokens");
                p.FirstName = first;
                p.LastName = last;
                p.Nationality = nation;
                p.ShirtNumber = shirt;
                return R(("CricketPlayerData", p), ("CurrentInAppItem", IIA(a)));
            });
            On("ExtendPlayerContract", (a, r, s) =>
            {
                var p = Player(a, G(r, "PlayerID"));
                if (p == null) return Fail("No such player");
                if (!Pay(a, 0, p.ContractRenewCost)) return Fail("Not enough cash");
                w.Earn(a, "ContractFee", -p.ContractRenewCost);
                p.ContractDuration = Math.Min(5, p.ContractDuration + 1);
                return R(("CricketPlayerData", p), ("CurrentInAppItem", IIA(a)));
            });
            On("SellPlayer", (a, r, s) =>
            {
                var squad = a.Team.Squad;
                var p = Player(a, G(r, "PlayerID"));
                if (p == null) return Fail("No such player");
                if (squad.Players.Count <= Cfg("GameConfig", "MinPlayerInSquad")) return Fail("The squad is at its minimum size");
                var unit = squad.LineUp.First(u => u.PlayerID == p.ID);
                if (unit.Role <= SquadRole.Substitute4)
                {
                    // A reserve, or failing that a substitute, takes the place of a line-up player.
                    var stand = squad.LineUp.Where(u => u.Role > unit.Role).OrderByDescending(u => u.Role >= SquadRole.Reserve1).ThenBy(u => u.Role).FirstOrDefault();
                    if (stand == null) return Fail("No one can take the player's place");
                    squad.LineUp.Remove(stand);
                    unit.PlayerID = stand.PlayerID;
                    foreach (var list in new[] { squad.Batters, squad.Bolwers, squad.WicketKeepers })
                        for (int i = 0; i < list.Count; i++) if (list[i] == p.ID) list[i] = stand.PlayerID;
                }
                else squad.LineUp.Remove(unit);
                foreach (var list in new[] { squad.Batters, squad.Bolwers, squad.WicketKeepers }) list.Remove(p.ID);
                squad.Players.Remove(p);
                a.Team.User.money += p.SellingPrice;
                w.Earn(a, "TransferOut", p.SellingPrice);
                return R(("CricketSquadData", squad), ("CurrentInAppItem", IIA(a)));
            });
            On("ResetCondition", (a, r, s) =>
            {
                foreach (var p in a.Team.Squad.Players) p.Condition = 100;
                return R(("CricketSquadData", a.Team.Squad));
            });
            On("UseHealthPack", (a, r, s) =>
            {
                var players = O<List<Guid>>(r, "PlayerList") ?? new List<Guid>();
                // Each DayList entry is the health packs spent on that player, as every caller counts them; they heal the
                // longest injury that the table gives for them, and the most packs heal any injury.
                var packs = O<List<int>>(r, "DayList") ?? new List<int>();
                var table = w.Config["InAppItemData"]["HealthPackEffectValue"].AsArray();
                int most = table.Max(x => (int)x["HealthPackUsed"]);
                int Heals(int n) => table.Where(x => (int)x["HealthPackUsed"] <= n).Select(x => (int)x["Day"]).DefaultIfEmpty(0).Max();
                int cost = packs.Take(players.Count).Sum();
                if (a.Team.User.healthPacks < cost) return Fail("Not enough health packs");
                a.Team.User.healthPacks -= cost;
                var changed = new List<PlayerData>();
                for (int i = 0; i < players.Count; i++)
                {
                    var p = Player(a, players[i]);
                    if (p == null) continue;
                    int n = i < packs.Count ? packs[i] : 0;
                    if (p.injuryRecoveryDate > World.Now) p.injuryRecoveryDate = n >= most ? World.Now : p.injuryRecoveryDate.AddDays(-Heals(n));
                    if (p.injuryRecoveryDate <= World.Now) { p.InjuryID = 0; p.IsInjured = false; p.injuryRecoveryDate = p.injuryDate; }
                    p.RecoveryRemain = Math.Max(0, (int)Math.Ceiling((p.injuryRecoveryDate - World.Now).TotalDays));
                    changed.Add(p);
                }
                return R(("CricketPlayerList", changed), ("CurrentInAppItem", IIA(a)));
            });
            On("UseMoralePack", (a, r, s) =>
            {
                var players = O<List<Guid>>(r, "PlayerList") ?? new List<Guid>();
                var packs = O<List<int>>(r, "MoralePackList") ?? new List<int>();
                if (a.Team.User.moralePacks < packs.Sum()) return Fail("Not enough morale packs");
                a.Team.User.moralePacks -= packs.Sum();
                var table = w.Config["InAppItemData"]["MoralePackEffectValue"].AsArray();
                var changed = new List<PlayerData>();
                for (int i = 0; i < players.Count && i < packs.Count; i++)
                {
                    var p = Player(a, players[i]);
                    if (p == null) continue;
                    int gain = table.Where(x => (int)x["MoralePackUsed"] <= packs[i]).Select(x => (int)x["Effect"]).DefaultIfEmpty(0).Max();
                    p.Morale = Math.Min(100, p.Morale + gain);
                    changed.Add(p);
                }
                return R(("CricketPlayerList", changed), ("CurrentInAppItem", IIA(a)));
            });
            On("UseRestPack", (a, r, s) =>
            {
                var players = O<List<Guid>>(r, "PlayerList") ?? new List<Guid>();
                var packs = O<List<int>>(r, "RestPackList") ?? new List<int>();
                if (a.Team.User.recoveryPacks < packs.Sum()) return Fail("Not enough rest packs");
                a.Team.User.recoveryPacks -= packs.Sum();
                for (int i = 0; i < players.Count && i < packs.Count; i++)
                {
                    var p = Player(a, players[i]);
                    if (p != null) p.Condition = Math.Min(100, p.Condition + packs[i] * Cfg("InAppItemData", "RestPackEffect"));
                }
                return R(("CricketSquadData", a.Team.Squad), ("CurrentInAppItem", IIA(a)));
            });
            On("SpeedUpRestCycle", (a, r, s) =>
            {
                int packs = Cfg("InAppItemData", "RestPackUsedPerCircle");
                if (a.Team.User.recoveryPacks < packs) return Fail("Not enough rest packs");
                a.Team.User.recoveryPacks -= packs;
                foreach (var p in a.Team.Squad.Players) p.Condition = Math.Min(100, p.Condition + Cfg("InAppItemData", "RestCircleEffect"));
                return R(("CricketSquadData", a.Team.Squad), ("CurrentInAppItem", IIA(a)));
            });
            On("TrainRole", (a, r, s) =>
            {
                var p = Player(a, G(r, "PlayerID"));
                if (p == null) return Fail("No such player");
                string role = S(r, "Role");
                if (S(r, "Pause") == "true") p.IsTrainingRole = false;
                else
                {
                    if (p.CurrentRoleTraining != role) p.RoleTrainingProgress = 0;
                    p.CurrentRoleTraining = role;
                    p.IsTrainingRole = true;
                }
                return R(("CricketPlayerData", p));
            });
            On("TrainSpeciality", (a, r, s) =>
            {
                var p = Player(a, G(r, "PlayerID"));
                if (p == null) return Fail("No such player");
                var spec = G(r, "Speciality");
                if (S(r, "Pause") == "true") p.IsTrainingSpeciality = false;
                else
                {
                    if (p.CurrentSpecialityTraining != spec) p.SpecialityTrainingProgress = 0;
                    p.CurrentSpecialityTraining = spec;
                    p.IsTrainingSpeciality = true;
                }
                return R(("CricketPlayerData", p));
            });

            // J7: training
            On("GetTrainingBonus", (a, r, s) => R(("TrainingBonus", a.Bonus)));
            On("GetTrainingResult", (a, r, s) =>
            {
                var drills = O<List<string>>(r, "DrillList") ?? new List<string>();
                var players = (O<List<Guid>>(r, "PlayerList") ?? new List<Guid>()).Select(id => Player(a, id)).Where(p => p != null).ToList();
                if (players.Count == 0 || drills.Count == 0) return Fail("Nothing to train");
                var known = w.Seed["Drills"].AsObject();
                var drillResults = new List<object>();
                var gained = players.ToDictionary(p => p.ID, p => new HashSet<string>());
                var stars = players.ToDictionary(p => p.ID, p => World.Stars(w.Percent(p.CA, a.Team.Club.ClubLevel)));
                foreach (var drill in drills)
                {
                    var attributes = known[drill]?.AsArray().Select(n => (string)n).ToList() ?? World.AttributeNames.ToList();
                    var bonus = a.Bonus.GetValueOrDefault(drill);
                    foreach (var p in players)
                    {
                        p.Condition = Math.Max(0, p.Condition - ((float?)w.Seed["DrillCondition"][drill] ?? 0));
                        // A player in role or speciality training puts the session into it, not into the drill's attributes.
                        if (p.IsTrainingRole || p.IsTrainingSpeciality) continue;
                        foreach (var attr in attributes)
                            p.Attributes[attr] = (float)Math.Round(p.Attributes.GetValueOrDefault(attr) + 0.5f * p.TrainingFactor * (1 + (bonus?.Bonus ?? 0) / 100f), 1);
                        gained[p.ID].UnionWith(attributes);
                    }
                    if (bonus != null)
                    {
                        bonus.XP += 10 * players.Count;
                        while (bonus.XP >= bonus.RequireXP) { bonus.XP -= bonus.RequireXP; bonus.Level++; bonus.Bonus = (bonus.Level - 1) * 5; bonus.RequireXP = 100 * bonus.Level; }
                        bonus.PercentXP = 100 * bonus.XP / bonus.RequireXP;
                    }
                    drillResults.Add(new { DrillName = drill, AttributeGained = attributes });
                }
                foreach (var p in players)
                {
                    World.Reprice(p);
                    // Role and speciality training count sessions and complete at the training config's maximum; the report
                    // reads a lone "Role:<name>" or "Speciality:<id>" and the progress the squad holds (kept at the maximum once done).
                    if (p.IsTrainingRole) gained[p.ID].Add("Role:" + p.CurrentRoleTraining);
                    else if (p.IsTrainingSpeciality) gained[p.ID].Add("Speciality:" + p.CurrentSpecialityTraining);
                    if (p.IsTrainingRole && ++p.RoleTrainingProgress >= Cfg("TrainingConfig", "MaximumRole"))
                    {
                        p.Role = p.CurrentRoleTraining; p.IsTrainingRole = false; p.CurrentRoleTraining = null;
                    }
                    if (p.IsTrainingSpeciality && ++p.SpecialityTrainingProgress >= Cfg("TrainingConfig", "MaximumSpeciality"))
                    {
                        p.SpecialityID = p.CurrentSpecialityTraining; p.IsTrainingSpeciality = false; p.CurrentSpecialityTraining = Guid.Empty;
                    }
                }
                var squad = a.Team.Squad;
                squad.TrainingCount++;
                w.Count(a, "Trainer");
                if (squad.TrainingCount == Cfg("TrainingConfig", "MinimumTrainPerDay")) squad.TrainingRewardReadyToClaimed = true;
                w.UpdateSquad(a.Team);
                return R(("TrainingResult", new
                {
                    Squad = squad, DrillResult = drillResults,
                    PlayerResult = players.Select(p => new { PlayerID = p.ID, AttributeGained = gained[p.ID].ToList(), StarUp = World.Stars(w.Percent(p.CA, a.Team.Club.ClubLevel)) > stars[p.ID] }).ToList(),
                    TotalExpGained = (float)(10 * players.Count * drills.Count),
                }), ("TrainingBonus", a.Bonus));
            });
            On("GetTrainingReward", (a, r, s) =>
                R(("TrainingReward", a.Team.Squad.TrainingRewardReadyToClaimed ? w.Seed["TrainingReward"]["Rewards"].DeepClone() : new JsonArray())));
            On("ClaimTrainingReward", (a, r, s) =>
            {
                var pick = r["Reward"];
                string reward = (string)pick?["Reward"];
                double amount = pick?["Amount"] == null ? 0 : (double)pick["Amount"];
                bool offered = w.Seed["TrainingReward"]["Rewards"].AsArray().Any(x => (string)x["Reward"] == reward && (double)x["Amount"] == amount);
                if (!a.Team.Squad.TrainingRewardReadyToClaimed || !offered) return R(("ClaimedSuccess", false));
                a.Team.Squad.TrainingRewardReadyToClaimed = false;
                w.Grant(a, reward, amount);
                if (reward == "Cash") w.Earn(a, "TraningReward", (decimal)amount);
                return R(("ClaimedSuccess", true), ("CurrentInAppItem", IIA(a)));
            });

            // J8: transfers
            On("GetTransferPlayer", (a, r, s) => R(("TransferPlayers", a.Market), ("SoldPlayers", a.Sold)));
            On("GetTransferPlayerView", (a, r, s) =>
            {
                var p = a.Market.FirstOrDefault(x => x.ID == G(r, "playerID"));
                return p == null ? R(("Success", false)) : R(("Success", true), ("PlayerView", PlayerView(p, "", a.Team.Club.ClubLevel)));
            });
            On("BuyTransferPlayer", (a, r, s) =>
            {
                var p = a.Market.FirstOrDefault(x => x.ID == G(r, "playerID"));
                if (p == null || a.Team.User.money < p.MarketValue || a.Team.User.goldCoin < p.TokenPrice || !Sign(a, p)) return R(("Success", false));
                Pay(a, p.TokenPrice, p.MarketValue);
                w.Earn(a, "TransferIn", -p.MarketValue);
                a.Market.Remove(p);
                a.Sold.Add(new SoldPlayer { PlayerID = p.ID, ClubName = a.Team.Club.Name, Jersey = a.Team.Club.Jerseys[a.Team.Club.ActiveJersey] });
                return R(("Success", true), ("CricketSquadData", a.Team.Squad), ("CurrentInAppItem", IIA(a)), ("ClubData", a.Team.Club));
            });
            On("GetTutorialTransferPlayer", (a, r, s) => R(("TransferPlayers", new List<PlayerData> { TutorialPlayer() }), ("SoldPlayers", new List<SoldPlayer>())));
            On("GetTutorialTransferPlayerView", (a, r, s) => R(("Success", true), ("PlayerView", PlayerView(TutorialPlayer(), "", a.Team.Club.ClubLevel))));
            On("BuyTutorialTransferPlayer", (a, r, s) =>
            {
                var p = TutorialPlayer();
                p.ID = World.Id(a.Team.Club.ID + "/tutorial-player/" + a.TutorialBuys++);
                if (!Sign(a, p)) return R(("Success", false));
                return R(("Success", true), ("CricketSquadData", a.Team.Squad), ("BuyPlayerTutorialID", p.ID), ("CurrentInAppItem", IIA(a)), ("ClubData", a.Team.Club));
            });

            // J9: agency
            On("GetPromoterData", (a, r, s) => { EndPromotion(a, false); return R(("PromoterData", a.Team.Club.Promoter), ("SquadFame", a.Team.Squad.SquadFame)); });
            On("RegisterPromoter", (a, r, s) =>
            {
                var club = a.Team.Club;
                var players = (O<List<Guid>>(r, "PlayerID") ?? new List<Guid>()).Select(id => Player(a, id)).Where(p => p != null).ToList();
                var cfg = w.Config["PromoterConfig"];
                int slots = cfg["SlotAvailable"].AsObject().Count(x => w.Fame(a.Team) >= (int)x.Value["Lower"]);
                if (club.Promoter.Working || players.Count == 0 || players.Count > slots) return Fail("The promoter cannot take these players");
                int tokens = 0;
                decimal cash = 0;
                foreach (var p in players)
                {
                    var price = cfg["Price"][FameTitle(p.PlayerFame)];
                    tokens += (int)price["Token"];
                    cash += p.PlayerFame * (decimal)price["MultiplyCashBy"];
                }
                if (!Pay(a, tokens, cash)) return Fail("Not enough tokens or cash");
                w.Earn(a, "AgencyFees", -cash);
                int gain = (int)cfg["FameGain"];
                club.Promoter = new PromoterModel
                {
                    Working = true, PromoterStartDate = World.Now, PromoterEndDate = World.Now.AddDays((int)cfg["Days"]),
                    Players = players.Select(p => new PromoterPlayer { PlayerID = p.ID, OriginalFame = gain }).ToList(),
                };
                foreach (var p in players) { p.PlayerFame += gain; p.PlayerFameChanged += gain; }
                w.UpdateSquad(a.Team);
                return R(("CurrentInAppItem", IIA(a)), ("GiftItem", club.GiftItem), ("PromoterData", club.Promoter), ("SquadFame", a.Team.Squad.SquadFame));
            });
            // Never sent by the game (jobs.md); answered with what they ask for under plain names.
            On("GetAvailableSlot", (a, r, s) =>
                R(("AvailableSlot", w.Config["PromoterConfig"]["SlotAvailable"].AsObject().Count(x => w.Fame(a.Team) >= (int)x.Value["Lower"]))));
            On("GetRegisterCost", (a, r, s) =>
            {
                var price = w.Config["PromoterConfig"]["Price"];
                var players = (O<List<Guid>>(r, "Players") ?? new List<Guid>()).Select(id => Player(a, id)).Where(p => p != null).ToList();
                return R(("Token", players.Sum(p => (int)price[FameTitle(p.PlayerFame)]["Token"])),
                    ("Cash", players.Sum(p => p.PlayerFame * (decimal)price[FameTitle(p.PlayerFame)]["MultiplyCashBy"])));
            });
            On("PurchaseInAppPackage", (a, r, s) =>
            {
                var package = w.Config["InAppItemData"]["InAppItemPackage"][S(r, "PackageName") ?? ""];
                if (package == null || !Pay(a, (int)package["Cost"])) return Fail("Unknown package or not enough tokens");
                string item = (string)package["ItemType"];
                w.Grant(a, item, (double)package["Amount"] * (item == "Cash" ? Math.Max(1, I(r, "LeagueLevel")) : 1));
                return R(("CurrentInAppItem", IIA(a)));
            });
            On("UnRegisterPromoter", (a, r, s) =>
            {
                EndPromotion(a, true);
                return R(("CricketSquadData", a.Team.Squad), ("GiftItem", a.Team.Club.GiftItem), ("PromoterData", a.Team.Club.Promoter));
            });

            // J10: finance
            On("GetFinancialRecord", (a, r, s) =>
            {
                if (a.LedgerDay != World.Now.Date) { a.Today.Clear(); a.LedgerDay = World.Now.Date; }
                var data = new Dictionary<string, object>();
                foreach (var k in new[] { "Investment", "TicketSale", "CompetitivePrize", "TransferOut", "Sponsorship", "TraningReward" })
                {
                    data[k + "Today"] = a.Today.GetValueOrDefault(k);
                    data[k + "Season"] = a.Season.GetValueOrDefault(k);
                }
                foreach (var k in new[] { "PlayerWage", "ContractFee", "TransferIn", "WinBonus", "Ground", "AgencyFees" })
                {
                    data[k + "Today"] = -a.Today.GetValueOrDefault(k);
                    data[k + (k == "Ground" ? "InSeason" : "Season")] = -a.Season.GetValueOrDefault(k);
                }
                data["TodaySummary"] = a.Today.Values.Sum();
                data["SeasonSummary"] = a.Season.Values.Sum();
                data["CurrentBalance"] = a.Team.User.money;
                return R(("FinancialData", data));
            });
            On("SetTicketPriceWinBonus", (a, r, s) =>
            {
                var club = a.Team.Club;
                foreach (var x in O<Dictionary<int, int>>(r, "TicketPrice") ?? new Dictionary<int, int>()) club.TicketPrice[(CompetitiveType)x.Key] = x.Value;
                foreach (var x in O<Dictionary<int, int>>(r, "WinBonus") ?? new Dictionary<int, int>()) club.WinBonus[(CompetitiveType)x.Key] = x.Value;
                return R(("ClubData", club));
            });
            On("RegisterSponsorship", (a, r, s) =>
            {
                int option = Enum.TryParse<SponsorshipOption>(S(r, "option"), out var o) ? (int)o : I(r, "option");
                var cfg = w.Config["SponsorshipDetails"];
                var club = a.Team.Club;
                if (cfg["LeadDay"][option.ToString()] == null || club.ClubLevel < (int)cfg["UnlockLv"][option.ToString()]) return Fail("This sponsorship is not open to the club");
                if (club.SponsorshipSigned != SponsorshipOption.None && club.SponsorshipEndDate > World.Now) return Fail("A sponsorship is already signed");
                int days = (int)cfg["LeadDay"][option.ToString()];
                decimal money = (decimal)cfg["Money"][option.ToString()] * days;
                club.SponsorshipSigned = (SponsorshipOption)option;
                club.SponsorshipEndDate = World.Now.AddDays(days);
                a.Team.User.money += money;
                w.Earn(a, "Sponsorship", money);
                return R(("SignedOption", option), ("EndDate", club.SponsorshipEndDate), ("CurrentInAppItem", IIA(a)));
            });
            On("RegisterTVRights", (a, r, s) =>
            {
                var option = Enum.TryParse<TVRightOption>(S(r, "option"), out var o) ? o : TVRightOption.None;
                var cfg = w.Config["TVRightsConfig"][option.ToString()];
                if (cfg == null || a.Team.Club.ClubLevel < (int)cfg["UnlockLv"]) return R(("Success", false), ("TVRights", a.Team.Club.TVRights), ("CurrentInAppItem", IIA(a)));
                if (!Pay(a, (int)cfg["DefaultToken"])) return R(("Success", false), ("TVRights", a.Team.Club.TVRights), ("CurrentInAppItem", IIA(a)));
                a.Team.Club.TVRights = new TVRightModel { StartDate = World.Now, LastClaimedDate = World.Now, ActivePeriod = (int)cfg["ActivePeriod"], Option = option };
                return R(("Success", true), ("TVRights", a.Team.Club.TVRights), ("CurrentInAppItem", IIA(a)));
            });
            On("CancelTVRights", (a, r, s) =>
            {
                if (a.Team.Club.TVRights.Option == TVRightOption.None || !Pay(a, Cfg("TVRightsConfig", "TokenForUnregister")))
                    return R(("Success", false), ("TVRights", a.Team.Club.TVRights), ("CurrentInAppItem", IIA(a)));
                a.Team.Club.TVRights = new TVRightModel();
                return R(("Success", true), ("TVRights", a.Team.Club.TVRights), ("CurrentInAppItem", IIA(a)));
            });

            // J11: ground
            On("UpgradeFacility", (a, r, s) =>
            {
                var club = a.Team.Club;
                var type = Enum.TryParse<FacilityType>(S(r, "FacilityType"), out var f) ? f : FacilityType.None;
                var model = w.Config["GroundConfig"][type + "Facility"]?.AsArray().FirstOrDefault(x => (int)x["Level"] == club.Ground.GetValueOrDefault(type, 1));
                if (model == null || club.CurrentFacilityUpgrade != FacilityType.None || (int)model["NextLevel"] <= (int)model["Level"]) return Fail("This facility cannot be upgraded now");
                decimal cost = (decimal)model["NextUpgradeCost"];
                if (!Pay(a, 0, cost)) return Fail("Not enough cash");
                w.Earn(a, "Ground", -cost);
                w.Count(a, "Architect");
                club.CurrentFacilityUpgrade = type;
                // A level-1 stadium upgrades in 5 seconds (the game's HomeGroundHelper.UpgradeFacility); the rest take their days.
                club.FacilityUpgradeDoneDate = type == FacilityType.Stadium && (int)model["Level"] == 1 ? World.Now.AddSeconds(5) : World.Now.AddDays((int)model["DayToUpgrade"]);
                w.CheckUpgrade(a.Team);
                return R(("CurrentInAppItem", IIA(a)), ("FacilityDoneDate", club.FacilityUpgradeDoneDate), ("StadiumCapacity", club.StadiumCapacity));
            });
            On("RushFacility", (a, r, s) =>
            {
                var club = a.Team.Club;
                if (club.CurrentFacilityUpgrade == FacilityType.None || !Pay(a, Cfg("GroundConfig", "TokenForRushUpgrade"))) return Fail("Nothing to rush, or not enough tokens");
                club.FacilityUpgradeDoneDate = World.Now;
                w.CheckUpgrade(a.Team);
                return R(("CurrentInAppItem", IIA(a)), ("FacilityReward", a.FacilityRewards), ("StadiumCapacility", club.StadiumCapacity));
            });
            On("CheckUpgradeFacility", (a, r, s) => { w.CheckUpgrade(a.Team); return R(("ClubData", a.Team.Club)); });

            // J13: cup
            On("GetCupLobbyInfo", (a, r, s) =>
            {
                var lobby = CupWindows(World.Now).Select(c =>
                {
                    var table = CupTable(a, c.Id);
                    var ranked = Ranked(table);
                    int mine = 1 + ranked.IndexOf(a.Team.Club.ID);
                    return new
                    {
                        id = c.Id, c.Name, LeaderPlace = 1, LeaderPoints = table[ranked[0]][3], LeaderPrize = Payout(1), MyPlace = mine,
                        MyPoints = table[a.Team.Club.ID][3], MyPrize = Payout(mine), StartTime = c.Start, EndTime = c.End,
                        TotalDailyWins = a.Team.Club.CupDailyWin, isOpenClub = true,
                    };
                }).ToList();
                return R(("CupData", lobby), ("Feed", a.Feed), ("UnClaimedRewards", a.Team.Club.UnclaimedRewards));
            });
            On("GetCupActivityFeed", (a, r, s) => R(("Feed", a.Feed)));
            On("ClaimUnclaimedReward", (a, r, s) =>
            {
                var reward = a.Team.Club.UnclaimedRewards.FirstOrDefault(x => x.RewardId == G(r, "rewardId"));
                if (reward == null) return Fail("No such reward");
                a.Team.Club.UnclaimedRewards.Remove(reward);
                a.Team.User.goldCoin += reward.Tokens;
                a.Team.User.money += reward.Cash;
                a.Team.User.healthPacks += reward.HealthCards;
                a.Team.User.moralePacks += reward.MoraleCards;
                a.Team.User.recoveryPacks += reward.EnergyCards;
                return R(("CurrentInAppItem", IIA(a)));
            });
            On("RequestCupOpponent", (a, r, s) =>
            {
                var cup = CupWindows(World.Now).FirstOrDefault(c => c.Id == G(r, "cupId"));
                if (cup.Id == Guid.Empty) return Fail("The cup has ended");
                var others = a.League.Clubs.Where(c => c != a.Team.Club.ID).ToList();
                var opponent = w.Teams[others[new Random().Next(others.Count)]];
                var match = new MatchData
                {
                    LeagueType = CompetitiveType.Cup, ID = Guid.NewGuid(), HomeClub = w.Info(a.Team.Club.ID), AwayClub = w.Info(opponent.Club.ID),
                    Time = World.Now, UTCTime = World.Now, CupID = cup.Id,
                };
                return R(("CupMatchingData", new { OpponentEmblem = match.AwayClub.EmblemData, MatchInfo = match, PlayerCA = a.Team.Squad.CAScore, OpponentCA = opponent.Squad.CAScore }));
            });
            On("RequestNewCupGame", (a, r, s) =>
            {
                var cup = CupWindows(World.Now).FirstOrDefault(c => c.Id == G(r, "cupId"));
                var info = r["matchData"];
                if (cup.Id == Guid.Empty || info == null || !w.Teams.TryGetValue(Guid.Parse((string)info["AwayClub"]["ClubID"]), out var opponent)) return Fail("The cup game cannot be played");
                var now = World.Now;
                var m = new MatchData
                {
                    LeagueType = CompetitiveType.Cup, ID = Guid.TryParse((string)info["MatchID"], out var mid) && !w.Records.ContainsKey(mid) ? mid : Guid.NewGuid(),
                    HomeClub = w.Info(a.Team.Club.ID), AwayClub = w.Info(opponent.Club.ID), Time = now, UTCTime = now, CupID = cup.Id,
                };
                var p = w.Play(m);
                w.Finish(m);
                bool won = w.Won(m, a.Team.Club.ID);
                var mine = CupTable(a, cup.Id)[a.Team.Club.ID];
                mine[0]++; mine[won ? 1 : 2]++; mine[3] += won ? 3 : 0; mine[4] += m.HomeScore;
                if (won)
                {
                    mine[5]++;
                    a.Team.Club.CupDailyWin++;
                    foreach (var q in a.Team.Club.DailyCupRewardData) q.CurrentWin = Math.Min(q.WinsNeeded, q.CurrentWin + 1);
                }
                bool skip = S(r, "isSkipLiveMatch") == "true";
                if (skip)
                    return R(("CupMatchReportData", new { MatchReportData = Report(p, true), DailyCupReward = a.Team.Club.DailyCupRewardData, PlayerSquad = a.Team.Squad, a.Team.Club.CupDailyWin }));
                return R(("CupMatchResultData", new { MatchData = Record(p), DailyCupReward = a.Team.Club.DailyCupRewardData, PlayerSquad = a.Team.Squad, a.Team.Club.CupDailyWin }),
                    ("MatchReportData", Report(p, true)));
            });
            On("GetCupLeaderboard", (a, r, s) =>
            {
                var table = CupTable(a, G(r, "cupId"));
                return R(("Leaderboard", new
                {
                    Participants = Ranked(table).Select(c => new
                    {
                        ClubId = c, ClubName = w.Teams[c].Club.Name, ClubEmblem = w.Info(c).EmblemData,
                        ClubPoints = new { MP = table[c][0], W = table[c][1], L = table[c][2], P = table[c][3], Run = table[c][4], DailyWins = table[c][5] },
                        DateOfLastGame = World.Now,
                    }).ToList(),
                    PayoutSpecificationPerCup = new { PayoutRules = w.Seed["CupPayout"].DeepClone() },
                }));
            });
            On("ClaimDailyCupReward", (a, r, s) =>
            {
                var club = a.Team.Club;
                var quest = club.DailyCupRewardData.FirstOrDefault(q => q.id == G(r, "rewardId"));
                if (quest == null || quest.CurrentWin < quest.WinsNeeded) return Fail("The quest is not complete");
                a.CupQuests++;
                club.DailyCupRewardData = new List<DailyCupReward> { CupQuest(a) };
                a.Team.User.goldCoin += quest.Tokens;
                a.Team.User.money += quest.Cash;
                a.Team.User.healthPacks += quest.HealthCards;
                a.Team.User.moralePacks += quest.MoraleCards;
                a.Team.User.recoveryPacks += quest.EnergyCards;
                if (quest.RewardType == CupRewardType.BigDailyReward)
                    a.Feed.Insert(0, new { DateTime = World.Now, ClubID = club.ID, ClubEmblem = w.Info(club.ID).EmblemData, ClubName = club.Name, DailyWinCount = club.CupDailyWin, DailyCupReward = quest });
                return R(("DailyCupRewardData", club.DailyCupRewardData), ("CurrentInAppItem", IIA(a)), ("Feed", a.Feed));
            });

            // J16, J17: leaderboard and club compare
            On("GetLeaderboard", (a, r, s) =>
            {
                var ranked = w.Teams.Values.OrderByDescending(w.Fame).ToList();
                return R(("LeaderboardList", ranked.Select((t, i) => new
                {
                    UserID = t.User.ID, ClubID = t.Club.ID, ClubFame = w.Fame(t), TeamName = t.Club.Name, t.Club.ManagerName, LeagueLevel = t.Club.ClubLevel,
                    RankingState = 0, CurrentStanding = i + 1, LastTimeStanding = i + 1, Emblem = t.Club.Emblems[t.Club.ActiveEmblemID], IsBot = !t.IsHuman,
                }).ToList()));
            });
            On("CheckWorkRankWeeklyCalibration", (a, r, s) =>
            {
                var club = a.Team.Club;
                bool was = club.WorldRanking > 0 && club.WorldRanking <= 100;
                club.WorldRanking = w.WorldRank(a.Team);
                // A club entering the top 100 gets the gifts its tier popup announces: a premium jersey and emblem.
                if (!was && club.WorldRanking <= 100)
                {
                    string key = club.ID + "/top100/" + World.Now.Ticks;
                    var jersey = PremiumJerseys().FirstOrDefault();
                    var emblem = PremiumEmblems().FirstOrDefault();
                    if (jersey != null) club.GiftItem.JerseyGift[World.Id(key + "/jersey")] = jersey;
                    if (emblem != null) club.GiftItem.EmblemGift[World.Id(key + "/emblem")] = emblem;
                }
                return R(("Finished", true), ("ClubData", club));
            });
            On("GetClubCompare", (a, r, s) =>
            {
                var own = w.Teams.GetValueOrDefault(G(r, "ClubID")) ?? a.Team;
                var other = w.Teams.GetValueOrDefault(G(r, "OpponantClubID"));
                if (other == null) return Fail("No such club");
                return R(("OwnClub", CompareData(own)), ("OpponentClub", CompareData(other)));
            });

            // J18, J19: club details, gifts, achievements, stickers, jerseys and emblems
            On("ChangeClubDetail", (a, r, s) =>
            {
                var club = a.Team.Club;
                string name = S(r, "ClubName")?.Trim() ?? club.Name;
                if (!string.Equals(name, club.Name, StringComparison.OrdinalIgnoreCase) && w.Teams.Values.Any(t => string.Equals(t.Club.Name, name, StringComparison.OrdinalIgnoreCase)))
                    return Fail("The club name is taken");
                string fan = S(r, "FanClubName") ?? club.FanClub, city = S(r, "City") ?? club.City, country = S(r, "Country") ?? club.Country, stadium = S(r, "StadiumName") ?? club.StadiumName;
                int cost = (name != club.Name ? Cfg("GameConfig", "TokenCostForChangeClubDetail") : 0)
                    + (stadium != club.StadiumName ? Cfg("GameConfig", "TokenCostForChangeStadiumDetail") : 0);
                if (!Pay(a, cost)) return Fail("Not enough tokens");
                (club.Name, club.FanClub, club.City, club.Country, club.StadiumName) = (name, fan, city, country, stadium);
                return R(("ClubData", club), ("CurrentInAppItem", IIA(a)));
            });
            On("ClaimGiftItem", (a, r, s) =>
            {
                var club = a.Team.Club;
                var id = G(r, "giftID");
                if (club.GiftItem.JerseyGift.Remove(id, out var jersey)) AddKit(club.Jerseys, jersey.ID, jersey, (x) => x.Owned++);
                else if (club.GiftItem.EmblemGift.Remove(id, out var emblem)) AddKit(club.Emblems, emblem.ID, emblem, (x) => x.Owned++);
                else return Fail("No such gift");
                return R(("ClubData", club));
            });
            On("SetAchievementNotified", (a, r, s) =>
            {
                int id = I(r, "Achievement");
                if (a.Team.User.Achievements.GetValueOrDefault(id) != AchievementStatus.Unlocked) return R();
                // The client adds the reward to its count when the unlock popup closes; it is counted here once, as it is notified.
                a.Team.User.Achievements[id] = AchievementStatus.Notified;
                a.Team.User.goldCoin += (int)w.Config["AchievementDetails"].AsArray().First(x => (int)x["ID"] == id)["Reward"];
                return R();
            });
            On("SetActiveAchievementSticker", (a, r, s) =>
            {
                int position = I(r, "Position"), sticker = I(r, "StickerID");
                if (sticker == 0) a.Team.User.ActiveAchievementSticker.Remove(position);
                else a.Team.User.ActiveAchievementSticker[position] = sticker;
                return R();
            });
            On("AddJersey", (a, r, s) =>
            {
                var club = a.Team.Club;
                var jersey = O<ClubJerseyData>(r, "Jersey");
                if (jersey?.ID == null) return Fail("No jersey");
                var premium = PremiumJerseys().FirstOrDefault(x => x.ID == jersey.ID);
                int price = premium?.TokenPrice ?? (club.ClaimedCustomJersey ? PartsPrice("Jersey", jersey.JerseyParts) : 0);
                if (!Pay(a, price)) return Fail("Not enough tokens", ("TokenLeft", a.Team.User.goldCoin));
                if (premium == null) club.ClaimedCustomJersey = true;
                if (price <= 0) club.FreeJersey.Add(jersey.ID); // a kit made at no price is recorded free, as the client does
                jersey.TokenPrice = price;
                jersey.Owned = 1; // a new one is owned once, as the client counts it (ClubData.AddJersey)
                AddKit(club.Jerseys, jersey.ID, premium ?? jersey, x => x.Owned++);
                club.ActiveJersey = jersey.ID; // the client wears a bought jersey at once, without SetActiveJersey
                return R(("TokenLeft", a.Team.User.goldCoin));
            });
            On("AddEmblem", (a, r, s) =>
            {
                var club = a.Team.Club;
                var emblem = O<ClubEmblemData>(r, "Emblem");
                if (emblem?.ID == null) return Fail("No emblem");
                var premium = PremiumEmblems().FirstOrDefault(x => x.ID == emblem.ID);
                int price = premium?.TokenPrice ?? (club.ClaimedCustomEmblem ? PartsPrice("Emblem", emblem.EmblemParts) : 0);
                if (!Pay(a, price)) return Fail("Not enough tokens", ("TokenLeft", a.Team.User.goldCoin));
                if (premium == null) club.ClaimedCustomEmblem = true;
                if (price <= 0) club.FreeEmblem.Add(emblem.ID); // a kit made at no price is recorded free, as the client does
                emblem.TokenPrice = price;
                emblem.Owned = 1; // a new one is owned once, as the client counts it (ClubData.AddEmblem)
                AddKit(club.Emblems, emblem.ID, premium ?? emblem, x => x.Owned++);
                club.ActiveEmblemID = emblem.ID; // the client wears a bought emblem at once, without SetActiveEmblem
                return R(("TokenLeft", a.Team.User.goldCoin));
            });
            On("RemoveJersey", (a, r, s) =>
            {
                var club = a.Team.Club;
                string id = S(r, "JerseyID");
                if (id == club.ActiveJersey || !club.Jerseys.TryGetValue(id ?? "", out var kit)) return Fail("This jersey cannot be removed", ("TokenLeft", a.Team.User.goldCoin));
                if (--kit.Owned <= 0) club.Jerseys.Remove(id);
                if (!club.FreeJersey.Remove(id)) a.Team.User.goldCoin++; // a kit that is not free sells for 1 token (ClubInventoryJerseyNode)
                return R(("TokenLeft", a.Team.User.goldCoin));
            });
            On("RemoveEmblem", (a, r, s) =>
            {
                var club = a.Team.Club;
                string id = S(r, "EmblemID");
                if (id == club.ActiveEmblemID || !club.Emblems.TryGetValue(id ?? "", out var crest)) return Fail("This emblem cannot be removed", ("TokenLeft", a.Team.User.goldCoin));
                if (--crest.Owned <= 0) club.Emblems.Remove(id);
                if (!club.FreeEmblem.Remove(id)) a.Team.User.goldCoin++; // an emblem that is not free sells for 1 token (ClubInventoryEmblemNode)
                return R(("TokenLeft", a.Team.User.goldCoin));
            });
            On("SetActiveJersey", (a, r, s) =>
            {
                string id = S(r, "JerseyID");
                bool ok = id != null && a.Team.Club.Jerseys.ContainsKey(id);
                if (ok) a.Team.Club.ActiveJersey = id;
                return R(("SetActiveJersey", ok));
            });
            On("SetActiveEmblem", (a, r, s) =>
            {
                string id = S(r, "EmblemID");
                bool ok = id != null && a.Team.Club.Emblems.ContainsKey(id);
                if (ok) a.Team.Club.ActiveEmblemID = id;
                return R(("SetActiveEmblem", ok));
            });

            // J20 to J24: purchases, ads, daily reward, compensation, Facebook
            On("PurchaseToken", (a, r, s) =>
            {
                string sku = S(r, "SKU") ?? "";
                var known = w.Seed["TokenPacks"][sku];
                int tokens = known != null ? (int)known : int.TryParse(sku.Split('.').Last(), out var n) ? n : 0;
                if (tokens <= 0 || r["PurchasedOrder"] == null) return Fail("Unknown product or no receipt: " + sku);
                a.Team.User.goldCoin += tokens;
                return R(("CurrentInAppItem", IIA(a)));
            });
            On("WatchVideoAds", (a, r, s) =>
            {
                var reward = w.Seed["AdPlacements"][S(r, "PlacementName") ?? ""];
                if (reward == null) return Fail("No such placement: " + S(r, "PlacementName"));
                double amount = (double)reward["Amount"] * ((string)reward["Reward"] == "Cash" ? Math.Max(1, I(r, "LeagueLevel")) : 1);
                w.Grant(a, (string)reward["Reward"], amount);
                return R(("CurrentInAppItem", IIA(a)));
            });
            On("GetDailyReward", (a, r, s) => R(("DailyReward", Login(a)["DailyReward"])));
            On("ClaimDailyReward", (a, r, s) =>
            {
                if (a.DailyClaimedDay == World.Now.Date) return R(("ClaimedSuccess", false));
                var rewards = w.Config["DailyRewards"].AsArray();
                var reward = rewards[a.DailyIndex % rewards.Count];
                w.Grant(a, (string)reward["Reward"], (double)reward["Amount"]);
                a.DailyClaimedDay = World.Now.Date;
                a.DailyIndex = (a.DailyIndex + 1) % rewards.Count;
                return R(("ClaimedSuccess", true), ("CurrentInAppItem", IIA(a)));
            });
            On("ClaimCompensateReward", (a, r, s) =>
            {
                string name = (string)r["CompensateReward"]?["CompensateName"];
                var comp = w.Seed["Compensations"].AsArray().FirstOrDefault(c => (string)c["CompensateName"] == name);
                var today = World.Now.Date;
                if (comp == null || a.Compensations.Contains(name) || today < World.Day((int)comp["StartDays"]) || today > World.Day((int)comp["EndDays"]))
                    return R(("ClaimedSuccess", false));
                a.Compensations.Add(name);
                foreach (var (reward, key) in new[] { ("Token", "Token"), ("Cash", "Cash"), ("HealthPack", "HealthPack"), ("MoralePack", "MoralePack"), ("RestPack", "RestPack") })
                    w.Grant(a, reward, (double)comp[key]);
                return R(("ClaimedSuccess", true), ("CurrentInAppItem", IIA(a)));
            });
            On("ClaimFacebookLoginReward", (a, r, s) =>
            {
                var u = a.Team.User;
                if (!u.IsClaimFbLoginReward && a.FBID != null)
                {
                    u.IsClaimFbLoginReward = true;
                    foreach (var x in w.Seed["FacebookReward"].AsObject()) w.Grant(a, x.Key, (double)x.Value);
                }
                return R(("CurrentInAppItem", IIA(a)));
            });

            // J29: debug
            On("Debug_Reset", (a, r, s) =>
            {
                w.Reset(a);
                s.Account = null;
                return R();
            });
        }

        Dictionary<string, object> HomePreview(Account a, MatchData m)
        {
            if (m == null) return Fail("No such match");
            var home = w.Teams[m.HomeClub.ID];
            int position = 1 + w.Standing(a.League).FindIndex(e => e.Club == a.Team.Club.ID);
            return R(("HomePageMatchPreviewData", new { MatchID = m.ID, MatchType = m.LeagueType, m.Time, CurrentPosition = position, HomeClub = HomeClub(home), AwayClub = HomeClub(w.Teams[m.AwayClub.ID]) }));
        }

        string FameTitle(int fame) =>
            w.Config["ClubFameConfig"]["PlayerFameRange"].AsObject().FirstOrDefault(x => fame >= (int)x.Value["Lower"] && ((int)x.Value["Upper"] < 0 || fame <= (int)x.Value["Upper"])).Key;

        /// <summary>A promotion that ran its course leaves a premium kit as a gift; the fame it lent goes back.</summary>
        void EndPromotion(Account a, bool stop)
        {
            var club = a.Team.Club;
            if (!club.Promoter.Working || (!stop && club.Promoter.PromoterEndDate > World.Now)) return;
            foreach (var pp in club.Promoter.Players)
            {
                var p = Player(a, pp.PlayerID);
                if (p != null) { p.PlayerFame -= pp.OriginalFame; p.PlayerFameChanged -= pp.OriginalFame; }
            }
            if (club.Promoter.PromoterEndDate <= World.Now)
            {
                var gift = PremiumJerseys().FirstOrDefault();
                if (gift != null) club.GiftItem.JerseyGift[World.Id(club.ID + "/gift/" + club.Promoter.PromoterEndDate.Ticks)] = gift;
            }
            club.Promoter = new PromoterModel();
            w.UpdateSquad(a.Team);
        }

        static void AddKit<T>(Dictionary<string, T> kits, string id, T kit, Action<T> more)
        {
            if (kits.TryGetValue(id, out var had)) more(had);
            else kits[id] = kit;
        }
    }
}
