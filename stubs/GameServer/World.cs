// Stand-in game server: the in-memory world. It is built from seed.json at start (the seeded
// account, its league and the computer-run clubs) and changed by the requests. Time is the real
// UTC clock: league matches are played when their time comes (a plain random ball-by-ball score,
// no match engine), players regain condition every period, facilities finish their upgrades.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class League
    {
        public Guid ID;
        public Guid SeasonID;
        public string Name;
        public int Level = 1;
        public int Season;
        public List<Guid> Clubs = new List<Guid>();
        public List<MatchData> Matches = new List<MatchData>();
    }

    public class BonusLevel
    {
        public int Level = 1;
        public int Bonus;
        public float RequireXP = 100;
        public float PercentXP;
        public float XP;
    }

    public class SoldPlayer
    {
        public Guid PlayerID;
        public string ClubName;
        public ClubJerseyData Jersey;
    }

    public class Account
    {
        public Team Team;
        public League League;
        public List<string> Devices = new List<string>();
        public string FBID;
        public List<PlayerData> Market = new List<PlayerData>();
        public DateTime MarketDay;
        public List<SoldPlayer> Sold = new List<SoldPlayer>();
        public Dictionary<string, int> Counters = new Dictionary<string, int>();
        public HashSet<string> Compensations = new HashSet<string>();
        public int DailyIndex;
        public DateTime DailyClaimedDay;
        public Dictionary<string, DateTime> FacilityRewards = new Dictionary<string, DateTime>();
        public Dictionary<string, BonusLevel> Bonus = new Dictionary<string, BonusLevel>();
        public Dictionary<string, decimal> Today = new Dictionary<string, decimal>();
        public Dictionary<string, decimal> Season = new Dictionary<string, decimal>();
        public DateTime LedgerDay;
        public DateTime TrainingDay;
        public List<object> Feed = new List<object>();
        public int TutorialBuys;
        public int TutorialMatches;
        public HashSet<Guid> PaidCups = new HashSet<Guid>();
        public int CupQuests;
    }

    /// <summary>A played match: the ball-by-ball events and the scorecard drawn from them.</summary>
    public class Played
    {
        public MatchData Match;
        public Team Home, Away;
        public List<object> Events = new List<object>();
        public List<object> Selected = new List<object>();
        public List<object> Highlights = new List<object>();
        public Dictionary<Guid, Stat> Stats = new Dictionary<Guid, Stat>();
        public Dictionary<Guid, float> Rating = new Dictionary<Guid, float>();
        public int[] Runs = new int[2], Wickets = new int[2], Balls = new int[2], Extras = new int[2];
        public Guid[] Batting = new Guid[2];
        public Guid ManOfMatch;
        public bool Applied;
    }

    public class Stat
    {
        public Guid Club;
        public int BallBatted, CatchBallMidAir, RunsLost, ExtraLost, RunsScored, Scored4, Scored6, WicketsTaken, BallsBowled, Bowled;
        public string OutEvent = "UNDEFIND";
        public string OutBy;
    }

    public class World
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions
        {
            IncludeFields = true,
            PropertyNameCaseInsensitive = true,
            Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter() },
        };

        public static readonly string[] AttributeNames =
        {
            "Batting", "Dexterity", "DecisionMaking", "Anticipation", "BattingCreativity",
            "Catching", "Diving", "Throwing", "Bowling", "BowlCreativity",
            "Strength", "Speed", "Stamina", "Reaction", "Communication",
        };

        // Field positions of the eleven line-up places: (regular, power play).
        static readonly string[][] Positions =
        {
            new[] { "Wicket Keeper", "Wicket Keeper" }, new[] { "Bowler A-Left", "Bowler A-Left" },
            new[] { "Slip", "Slip" }, new[] { "Point", "Gully" }, new[] { "Cover", "Point" },
            new[] { "Mid On", "Cover" }, new[] { "Third Man", "Mid Off" }, new[] { "Long Off", "Mid On" },
            new[] { "Long On", "Square Leg" }, new[] { "Deep Mid Wicket", "Long On" }, new[] { "Fine Leg", "Fine Leg" },
        };
        static readonly string[] TemplateRoles = { "BT", "BL", "BT", "BT", "AR", "BL", "AR", "BL", "BT", "BL", "AR", "BT", "BL", "AR", "BT", "BL" };
        static readonly int[] TemplateBatting = { 2, 3, 0, 4, 8, 6, 10, 5, 1, 7, 9 };
        static readonly int[] TemplateBowling = { 1, 5, 7, 9, 10 };

        public readonly JsonObject Seed;
        public readonly JsonObject Config;
        public readonly DateTime Started = Floor(DateTime.UtcNow, TimeSpan.FromHours(1));
        public readonly Dictionary<Guid, Team> Teams = new Dictionary<Guid, Team>();
        public readonly Dictionary<Guid, Account> Accounts = new Dictionary<Guid, Account>();
        public readonly Dictionary<Guid, Played> Records = new Dictionary<Guid, Played>();
        public readonly Dictionary<Guid, Dictionary<Guid, int[]>> CupPoints = new Dictionary<Guid, Dictionary<Guid, int[]>>();
        public readonly Dictionary<Guid, (string Name, DateTime End)> CupWindows = new Dictionary<Guid, (string Name, DateTime End)>();
        public static readonly DateTime Boot = DateTime.UtcNow.Date;

        public World(JsonObject seed)
        {
            Seed = seed;
            Config = seed["Config"].AsObject();
            CreateSeededAccount();
        }

        public static DateTime Now => Floor(DateTime.UtcNow, TimeSpan.FromSeconds(1));

        /// <summary>A day counted from the day the server started.</summary>
        public static DateTime Day(int offset) => DateTime.SpecifyKind(Boot.AddDays(offset), DateTimeKind.Utc);

        public static DateTime Floor(DateTime t, TimeSpan step) => new DateTime(t.Ticks - t.Ticks % step.Ticks, DateTimeKind.Utc);

        public static Guid Id(string text) => new Guid(MD5.HashData(Encoding.UTF8.GetBytes(text)));

        public static Random Rng(Guid id, string salt = "") => new Random(BitConverter.ToInt32(MD5.HashData(Encoding.UTF8.GetBytes(id + salt)), 0));

        public JsonNode CfgNode(string key) => Config[key].DeepClone();

        int SquadCfg(string key) => (int)Config["SquadConfig"][key];

        // ---------------------------------------------------------------- creation

        void CreateSeededAccount()
        {
            var a = Seed["Account"].AsObject();
            var c = a["Club"].AsObject();
            var league = Seed["League"].AsObject();
            var account = NewAccount(
                Guid.Parse((string)a["UserID"]), Guid.Parse((string)c["ID"]), Guid.Parse((string)a["SquadID"]),
                (string)a["ManagerName"], (string)a["Nationality"], (string)c["Name"], (string)c["City"],
                (string)c["Stadium"], (string)c["NationISO"], Guid.Parse((string)league["ID"]), c["Jersey"].AsObject(), c["Emblem"].AsObject(), (int)league["FirstRoundHours"]);
            var team = account.Team;
            // Founded before its season began, so the matches already played count as the club's own.
            team.Club.FoundedDate = Now.AddDays(-30);
            team.Club.FanClub = (string)c["FanClub"];
            team.Club.StadiumCapacity = (int)c["StadiumCapacity"];
            // A league's clubs play at its level: the seeded club's and the computer-run clubs' figures are worked at it, below.
            foreach (var id in account.League.Clubs) Teams[id].Club.ClubLevel = (int)c["Level"];
            account.Devices.Add((string)a["DeviceID"]);

            // The seeded squad, as listed.
            var squad = team.Squad;
            squad.Players.Clear();
            squad.LineUp.Clear();
            squad.WicketKeepers.Clear();
            var byShirt = new Dictionary<int, Guid>();
            var rng = Rng(squad.ID);
            foreach (var p in a["Players"].AsArray())
            {
                int shirt = (int)p["Shirt"];
                var player = MakePlayer(p["ID"] != null ? Guid.Parse((string)p["ID"]) : Id(squad.ID + "/" + shirt), rng,
                    (string)p["First"], (string)p["Last"], (string)p["Nat"], (int)p["Age"], shirt, (string)p["Role"], (string)p["Spec"], (float)p["CA"]);
                if (p["InjuryDays"] != null)
                {
                    player.IsInjured = true;
                    player.InjuryID = 1;
                    player.injuryDate = Now.AddDays(-1);
                    player.injuryRecoveryDate = Now.AddDays((int)p["InjuryDays"]);
                    player.RecoveryRemain = (int)p["InjuryDays"];
                }
                squad.Players.Add(player);
                byShirt[shirt] = player.ID;
                squad.LineUp.Add(new UnitLineUp
                {
                    PlayerID = player.ID,
                    Role = Enum.Parse<SquadRole>((string)p["Slot"]),
                    RegularLineUp = (string)p["Regular"],
                    PowerPlayLineUp = (string)p["PowerPlay"],
                });
                if ((string)p["Regular"] == "Wicket Keeper") squad.WicketKeepers.Add(player.ID);
            }
            squad.Batters = a["Batting"].AsArray().Select(n => byShirt[(int)n]).ToList();
            squad.Bolwers = a["Bowling"].AsArray().Select(n => byShirt[(int)n]).ToList();
            foreach (var id in account.League.Clubs) UpdateSquad(Teams[id]);
        }

        /// <summary>Starts the world again for this account, as the seed or as a fresh registration.</summary>
        public void Reset(Account a)
        {
            var team = a.Team;
            foreach (var c in a.League.Clubs) Teams.Remove(c);
            foreach (var m in a.League.Matches) Records.Remove(m.ID);
            Accounts.Remove(team.User.ID);
            if (team.User.ID == Guid.Parse((string)Seed["Account"]["UserID"]))
            {
                CreateSeededAccount();
                return;
            }
            var fresh = NewAccount(team.User.ID, team.Club.ID, team.Squad.ID, team.Club.ManagerName, team.User.Nationality, team.Club.Name,
                team.Club.City, team.Club.StadiumName, team.Club.Country, a.League.ID);
            fresh.Devices.AddRange(a.Devices);
            fresh.FBID = a.FBID;
            fresh.Team.User.BindFBID = a.FBID != null;
        }

        /// <summary>A new account: user, club, a generated squad, and a league of its own whose season starts in two
        /// hours (the seeded account's started days ago). Its starting items are the seeded account's.</summary>
        public Account NewAccount(Guid userId, Guid clubId, Guid squadId, string manager, string nation, string clubName,
            string city, string stadium, string country, Guid leagueId, JsonObject jersey = null, JsonObject emblem = null, int firstRoundHours = 2)
        {
            var now = Now;
            var team = new Team
            {
                IsHuman = true,
                User = new UserData
                {
                    ID = userId, Nationality = nation, JoinDate = now, TutorialCheckPoint = (string)Seed["Account"]["TutorialCheckPoint"],
                    money = (decimal)Seed["Account"]["Money"], goldCoin = (int)Seed["Account"]["Tokens"], healthPacks = (int)Seed["Account"]["HealthPacks"],
                    moralePacks = (int)Seed["Account"]["MoralePacks"], recoveryPacks = (int)Seed["Account"]["RestPacks"],
                },
                Club = new ClubData
                {
                    ID = clubId, Name = clubName, StadiumName = stadium, City = city, Country = country, ManagerName = manager,
                    FoundedDate = now, FanClub = clubName + " Fans", StadiumCapacity = 4000, LeagueID = leagueId,
                },
                Squad = GenerateSquad(squadId, 270),
            };
            foreach (FacilityType f in Enum.GetValues<FacilityType>())
                if (f != FacilityType.None) team.Club.Ground[f] = 1;
            foreach (var type in new[] { CompetitiveType.League, CompetitiveType.ChampionLeague, CompetitiveType.Friendly })
                (team.Club.TicketPrice[type], team.Club.WinBonus[type]) = (10, 1);
            SetKit(team.Club, jersey, emblem);

            var account = new Account { Team = team, DailyClaimedDay = DateTime.MinValue };
            foreach (var name in Config["FacilityRewards"].AsArray())
                account.FacilityRewards[((int)Enum.Parse<FacilityType>((string)name)).ToString()] = now.AddDays(1);
            foreach (var drill in Seed["Drills"].AsObject())
                account.Bonus[drill.Key] = new BonusLevel();
            Teams[clubId] = team;
            Accounts[userId] = account;

            // The league: this club and the seeded computer-run clubs (fresh copies per account).
            var seedLeague = Seed["League"].AsObject();
            account.League = new League { ID = leagueId, Name = (string)seedLeague["Name"] };
            account.League.Clubs.Add(clubId);
            foreach (var c in seedLeague["Clubs"].AsArray())
            {
                Guid aiId = Guid.Parse((string)c["ID"]);
                if (Teams.ContainsKey(aiId)) aiId = Id(leagueId + "/" + aiId);
                Teams[aiId] = GenerateTeam(aiId, (string)c["Name"], (string)c["Manager"], (string)c["NationISO"], (float)c["CA"]);
                Teams[aiId].User.money = (decimal)c["Money"];
                account.League.Clubs.Add(aiId);
            }
            NewSeason(account, firstRoundHours);
            RefreshMarket(account, true);
            UpdateSquad(team);
            return account;
        }

        void SetKit(ClubData club, JsonObject jersey, JsonObject emblem)
        {
            string tag = club.Name.Replace(" ", "_").ToLowerInvariant();
            var kit = new ClubJerseyData
            {
                ID = (string)jersey?["ID"] ?? "kit_" + tag, Name = (string)jersey?["Name"] ?? club.Name + " Kit",
                TeamPrimaryColor = (string)jersey?["Primary"] ?? "#1E3A8A", TeamSecondaryColer = (string)jersey?["Secondary"] ?? "#FFFFFF",
            };
            var crest = new ClubEmblemData { ID = (string)emblem?["ID"] ?? "crest_" + tag, Name = (string)emblem?["Name"] ?? club.Name + " Crest" };
            club.Jerseys.Clear();
            club.Emblems.Clear();
            club.Jerseys[kit.ID] = kit;
            club.Emblems[crest.ID] = crest;
            club.ActiveJersey = kit.ID;
            club.ActiveEmblemID = crest.ID;
        }

        Team GenerateTeam(Guid clubId, string name, string manager, string nation, float ca)
        {
            var team = new Team
            {
                User = new UserData { ID = Id(clubId + "/manager"), Nationality = nation, JoinDate = Started, TutorialCheckPoint = "Tutorial Done" },
                Club = new ClubData
                {
                    ID = clubId, Name = name, StadiumName = name + " Ground", City = name.Split(' ')[0], Country = nation,
                    ManagerName = manager, FoundedDate = Started.AddYears(-20), FanClub = name + " Fans", StadiumCapacity = 3000,
                },
                Squad = GenerateSquad(Id(clubId + "/squad"), ca),
            };
            foreach (FacilityType f in Enum.GetValues<FacilityType>())
                if (f != FacilityType.None) team.Club.Ground[f] = 1;
            SetKit(team.Club, null, null);
            UpdateSquad(team);
            return team;
        }

        /// <summary>Every tactic the game lists gets a choice, or its tactic page has nothing to show.</summary>
        Dictionary<Guid, string> DefaultTactics() => Config["TacticData"].AsArray().ToDictionary(
            t => Guid.Parse((string)t["id"]), t => (string)Config["DefaultTactics"][(string)t["Name"]] ?? t["Choice"].AsObject().First().Key);

        SquadData GenerateSquad(Guid squadId, float ca)
        {
            var squad = new SquadData { ID = squadId, NewTactics = DefaultTactics() };
            var rng = Rng(squadId);
            for (int i = 0; i < TemplateRoles.Length; i++)
            {
                var p = MakePlayer(Id(squadId + "/" + (i + 1)), rng, null, null, null, 20 + rng.Next(14), i + 1, TemplateRoles[i],
                    i == 0 ? "Wicket Keeper" : "", ca + rng.Next(-30, 31));
                squad.Players.Add(p);
                squad.LineUp.Add(new UnitLineUp
                {
                    PlayerID = p.ID,
                    Role = i < 11 ? SquadRole.Lineup : i < 15 ? SquadRole.Substitute1 + (i - 11) : SquadRole.Reserve1 + (i - 15),
                    RegularLineUp = i < 11 ? Positions[i][0] : null,
                    PowerPlayLineUp = i < 11 ? Positions[i][1] : null,
                });
            }
            squad.WicketKeepers.Add(squad.Players[0].ID);
            squad.Batters = TemplateBatting.Select(i => squad.Players[i].ID).ToList();
            squad.Bolwers = TemplateBowling.Select(i => squad.Players[i].ID).ToList();
            return squad;
        }

        public PlayerData MakePlayer(Guid id, Random rng, string first, string last, string nation, int age, int shirt, string role, string spec, float ca)
        {
            var names = Seed["Names"];
            string Pick(string list) => (string)names[list][rng.Next(names[list].AsArray().Count)];
            var p = new PlayerData
            {
                ID = id, FirstName = first ?? Pick("First"), LastName = last ?? Pick("Last"), Nationality = nation ?? Pick("Nations"),
                Age = age, ShirtNumber = shirt, Role = role, Height = 168 + rng.Next(28), Weight = 62 + rng.Next(30),
                Hand = (Aptitude)rng.Next(2), ContractDuration = 1 + rng.Next(4), Morale = 70 + rng.Next(21),
                Roles = role == "BT" ? new List<string> { "Batsmen" } : role == "BL" ? new List<string> { "Bowler" } : new List<string> { "Batsmen", "Bowler" },
            };
            p.Roles.Add("Fielder");
            if (!string.IsNullOrEmpty(spec))
                p.SpecialityID = Guid.Parse((string)Config["SpecialityData"].AsArray().First(s => (string)s["Name"] == spec)["ID"]);
            // Attributes share the CA, weighted by the role: batting for batsmen, bowling for bowlers.
            var weights = AttributeNames.Select((a, i) =>
                (i < 5 ? (role == "BT" ? 1.3 : role == "BL" ? 0.8 : 1.0) : (a == "Bowling" || a == "BowlCreativity") ? (role == "BL" ? 1.5 : role == "BT" ? 0.6 : 1.1) : 1.0)
                * (0.85 + 0.3 * rng.NextDouble())).ToArray();
            double total = weights.Sum();
            for (int i = 0; i < AttributeNames.Length; i++)
                p.Attributes[AttributeNames[i]] = (float)Math.Round(ca * weights[i] / total, 1);
            Reprice(p);
            return p;
        }

        /// <summary>CA is the sum of the attributes; value, wage, price and fame follow from it.</summary>
        public static void Reprice(PlayerData p)
        {
            p.CA = (float)Math.Round(p.Attributes.Values.Sum(), 1);
            p.MarketValue = Math.Round((decimal)(p.CA * p.CA) / 9m);
            p.Wage = Math.Round(p.MarketValue / 50m);
            p.ContractRenewCost = p.Wage * 10;
            p.SellingPrice = Math.Round(p.MarketValue * 0.6m);
            p.TokenPrice = Math.Max(1, (int)(p.CA - 200) / 10);
            p.PlayerFame = Math.Max(0, (int)p.CA - 200);
        }

        // ---------------------------------------------------------------- squads

        public float Percent(float ca, int level) => ca * 50 / (float)Config["BaseCA"] - (level - 1) * (int)Config["QualityStarPercentIncreasePerLevel"];

        public static int Stars(float percent) => Math.Clamp((int)Math.Ceiling((percent / 100f + 0.01f) / 0.2f), 1, 9);

        public IEnumerable<PlayerData> LineUpPlayers(SquadData s) =>
            s.LineUp.Where(u => u.Role == SquadRole.Lineup).Select(u => s.Players.FirstOrDefault(p => p.ID == u.PlayerID)).Where(p => p != null);

        /// <summary>Recomputes the squad's totals and fame, and regains condition for each period passed.</summary>
        public void UpdateSquad(Team team)
        {
            var s = team.Squad;
            var now = Now;
            var period = TimeSpan.FromHours(SquadCfg("ConditionAddForPeriod"));
            var last = Floor(now, period);
            if (s.LastUpdatedCondition != default && s.LastUpdatedCondition < last)
            {
                int steps = (int)((last - s.LastUpdatedCondition).Ticks / period.Ticks);
                foreach (var p in s.Players)
                    p.Condition = Math.Min(100, p.Condition + steps * SquadCfg("ConditionRegain"));
            }
            s.LastUpdatedCondition = last;
            s.NextUpdatedCondition = last + period - now;
            var lineup = LineUpPlayers(s).ToList();
            s.TotalCAForLineup = lineup.Sum(p => p.CA);
            s.TotalCAForAllPlayers = s.Players.Sum(p => p.CA);
            s.AverageCAForLineup = lineup.Count == 0 ? 0 : s.TotalCAForLineup / lineup.Count;
            s.AverageCAForAllPlayers = s.Players.Count == 0 ? 0 : s.TotalCAForAllPlayers / s.Players.Count;
            s.CAScore = (float)Math.Round(Percent(s.AverageCAForLineup, team.Club.ClubLevel), 1);
            s.CAStar = Stars(s.CAScore);
            int top = (int)Config["ClubFameConfig"]["NumberPlayerForCalculateClubFame"];
            s.SquadFame = s.Players.Select(p => (long)p.PlayerFame).OrderByDescending(f => f).Take(top).Sum();
        }

        public long Fame(Team t) => t.Squad.ManagerFame + t.Squad.SquadFame;

        public int WorldRank(Team t) => 1 + Teams.Values.Count(o => Fame(o) > Fame(t));

        // ---------------------------------------------------------------- market

        public void RefreshMarket(Account account, bool force = false)
        {
            var today = Now.Date;
            if (!force && account.MarketDay == today && account.Market.Count > 0) return;
            account.MarketDay = today;
            account.Market.Clear();
            var m = Seed["Market"];
            var rng = Rng(account.Team.Club.ID, today.ToString("yyyyMMdd"));
            string[] roles = { "BT", "BL", "AR" };
            for (int i = 0; i < (int)m["Count"]; i++)
                account.Market.Add(MakePlayer(Id(account.Team.Club.ID + "/market/" + today.Ticks + "/" + i), rng, null, null, null,
                    19 + rng.Next(14), 0, roles[i % 3], "", rng.Next((int)m["MinCA"], (int)m["MaxCA"] + 1)));
        }

        // ---------------------------------------------------------------- league

        public void NewSeason(Account account, int firstRoundHours)
        {
            var league = account.League;
            league.SeasonID = Id(league.ID + "/season/" + ++league.Season);
            league.Matches.Clear();
            account.Team.Club.Competitives[CompetitiveType.League] = league.SeasonID;
            account.Team.Club.LeagueID = league.ID;
            account.Season.Clear();
            int rounds = (int)Seed["League"]["Rounds"], roundHours = (int)Seed["League"]["RoundHours"];
            var clubs = new List<Guid>(league.Clubs);
            if (clubs.Count % 2 == 1) clubs.Add(Guid.Empty);
            int n = clubs.Count;
            var start = Floor(Now, TimeSpan.FromHours(1)).AddHours(firstRoundHours);
            // Round robin by the circle method; the second half swaps home and away.
            for (int r = 0; r < rounds; r++)
            {
                for (int i = 0; i < n / 2; i++)
                {
                    Guid x = clubs[i], y = clubs[n - 1 - i];
                    if (x == Guid.Empty || y == Guid.Empty) continue;
                    bool swap = (r / (n - 1)) % 2 == 1 ^ (i == 0 && r % 2 == 1);
                    var time = start.AddHours(r * roundHours);
                    league.Matches.Add(new MatchData
                    {
                        LeagueType = CompetitiveType.League, ID = Id(league.SeasonID + "/" + r + "/" + i),
                        HomeClub = Info(swap ? y : x), AwayClub = Info(swap ? x : y), SeasonDay = r + 1, Time = time, UTCTime = time,
                    });
                }
                clubs.Insert(1, clubs[n - 1]);
                clubs.RemoveAt(n);
            }
        }

        public ClubInfoData Info(Guid clubId)
        {
            var club = Teams[clubId].Club;
            return new ClubInfoData { ID = club.ID, Name = club.Name, EmblemData = club.Emblems[club.ActiveEmblemID] };
        }

        public DateTime EndTime(MatchData m) => m.Time.AddMinutes((int)Config["LiveMatchConfig"]["MatchDurationInMinute"]);

        /// <summary>Plays the matches whose time has come and finishes those whose time is over.</summary>
        public void Settle(Account account)
        {
            var now = Now;
            foreach (var m in account.League.Matches)
            {
                if (m.Time <= now && !Records.ContainsKey(m.ID)) Play(m);
                if (!m.MatchDone && EndTime(m) <= now) Finish(m);
            }
            if (account.League.Matches.Count > 0 && account.League.Matches.All(m => m.MatchDone)
                && now >= account.League.Matches.Max(m => m.Time).AddHours((int)Seed["League"]["RoundHours"]))
            {
                var table = Standing(account.League);
                var club = account.Team.Club;
                int place = 1 + table.FindIndex(e => e.Club == club.ID);
                club.TournamentReward = new TournamentRewardData { Place = place, TokenPrice = Math.Max(0, 4 - place) * 5, CashPrice = Math.Max(0, 4 - place) * 10000 };
                club.ShowTournamentRewardDone = false;
                account.Team.User.goldCoin += club.TournamentReward.TokenPrice;
                Earn(account, "CompetitivePrize", club.TournamentReward.CashPrice);
                NewSeason(account, 2);
            }
        }

        public Played Play(MatchData m)
        {
            var p = new Played { Match = m, Home = Teams[m.HomeClub.ID], Away = Teams[m.AwayClub.ID] };
            var rng = Rng(m.ID, "play");
            bool homeFirst = rng.Next(2) == 0;
            Team first = homeFirst ? p.Home : p.Away, second = homeFirst ? p.Away : p.Home;
            m.FirstBatsTeam = first.Club.ID;
            p.Events.Add(Event(first.Club.ID, "TEAM_BATS_FIRST", 1, 0, 1, null));
            Innings(p, 0, first, second, -1, rng);
            Innings(p, 1, second, first, p.Runs[0], rng);
            if (p.Runs[1] == p.Runs[0])
            {
                // A tie goes to the side batting second by one extra run on the last ball.
                p.Runs[1]++;
                p.Extras[1]++;
                p.Events.Add(Event(second.Club.ID, "ILLEGAL_BOWLED_BALL_ATK_EXTRA", 2, (p.Balls[1] - 1) / 6, (p.Balls[1] - 1) % 6 + 1, null));
            }
            Guid winner = p.Runs[1] > p.Runs[0] ? second.Club.ID : first.Club.ID;
            var last = (p.Balls[1] - 1) / 6;
            foreach (var t in new[] { p.Home, p.Away })
                p.Events.Add(Event(t.Club.ID, "TEAM_RESULT", 2, last, (p.Balls[1] - 1) % 6 + 1, t.Club.ID == winner ? "WIN_NORMAL" : "LOSE"));
            // The ball that ends the match, where the result lands, is shown live too.
            var end = new { Inning = 2, Over = last, Ball = (p.Balls[1] - 1) % 6 + 1 };
            if (!p.Selected.Contains(end)) p.Selected.Add(end);
            foreach (var s in p.Stats)
                p.Rating[s.Key] = (float)Math.Round(Math.Clamp(5 + s.Value.RunsScored / 15.0 + s.Value.WicketsTaken * 1.2 + s.Value.CatchBallMidAir * 0.5, 1, 10), 1);
            p.ManOfMatch = p.Stats.Where(s => s.Value.Club == winner).OrderByDescending(s => s.Value.RunsScored + 20 * s.Value.WicketsTaken).First().Key;
            Records[m.ID] = p;
            return p;
        }

        static object Event(Guid actor, string type, int inning, int over, int ball, string detail) =>
            new { MainActor = actor, EventType = type, Inning = inning, Over = over, Ball = ball, eventRawDetail = detail };

        void Innings(Played p, int i, Team bat, Team bowl, int target, Random rng)
        {
            p.Batting[i] = bat.Club.ID;
            var order = bat.Squad.Batters.Where(id => bat.Squad.Players.Any(x => x.ID == id)).ToList();
            foreach (var x in LineUpPlayers(bat.Squad)) if (!order.Contains(x.ID)) order.Add(x.ID);
            var bowlers = bowl.Squad.Bolwers.Where(id => bowl.Squad.Players.Any(x => x.ID == id)).ToList();
            var fielders = LineUpPlayers(bowl.Squad).Select(x => x.ID).ToList();
            if (bowlers.Count == 0) bowlers = fielders.Take(5).ToList();
            foreach (var id in order.Take(11)) StatOf(p, id, bat.Club.ID);
            foreach (var id in fielders.Union(bowlers)) StatOf(p, id, bowl.Club.ID);
            // Per-ball chances lean on the two sides' average line-up CA; nothing else is modelled.
            double edge = Math.Clamp((bat.Squad.AverageCAForLineup + 1) / (bowl.Squad.AverageCAForLineup + 1), 0.7, 1.4);
            double pOut = 0.045 / edge, p4 = 0.10 * edge, p6 = 0.045 * edge;
            int striker = 0, other = 1, next = 2;
            // The batters the game shows as batsman A and B (a new batter takes the place of the one out), sent
            // as assignments on the ball they first face, and the bowler on each over's first ball.
            int[] shown = { 0, 1 };
            bool assign = true;
            for (int over = 0; over < 20; over++)
            {
                var bowler = bowlers[over % bowlers.Count];
                p.Events.Add(Event(bowler, "ASSIGN_BOWLER", i + 1, over, 1, null));
                for (int ball = 1; ball <= 6; ball++)
                {
                    if (assign)
                    {
                        p.Events.Add(Event(order[shown[0]], "ASSIGN_BATSMAN_A", i + 1, over, ball, null));
                        p.Events.Add(Event(order[shown[1]], "ASSIGN_BATSMAN_B", i + 1, over, ball, null));
                        assign = false;
                    }
                    var s = StatOf(p, order[striker], bat.Club.ID);
                    var b = StatOf(p, bowler, bowl.Club.ID);
                    s.BallBatted++;
                    b.BallsBowled++;
                    p.Balls[i]++;
                    double roll = rng.NextDouble();
                    string detail = order[striker] + "|" + bowler;
                    if (roll < pOut)
                    {
                        var others = fielders.Where(f => f != bowler).ToList();
                        bool caught = rng.Next(10) < 6 && others.Count > 0;
                        var catcher = caught ? others[rng.Next(others.Count)] : bowler;
                        s.OutEvent = caught ? "BATSMAN_OUT_CAUGHT" : "BATSMAN_OUT_BOWL";
                        s.OutBy = string.Join("|", order[striker], caught ? catcher : bowler, bowler);
                        b.WicketsTaken++;
                        if (caught) StatOf(p, catcher, bowl.Club.ID).CatchBallMidAir++; else b.Bowled++;
                        p.Events.Add(Event(order[striker], s.OutEvent, i + 1, over, ball, caught ? order[striker] + "|" + catcher + "|" + bowler : detail));
                        p.Highlights.Add(new { inning = i + 1, over, ball, score = p.Runs[i], mainActor = order[striker], eventType = s.OutEvent, additionalActors = new Dictionary<string, string> { ["{outMaker}"] = (caught ? catcher : bowler).ToString(), ["{bowler}"] = bowler.ToString() } });
                        p.Selected.Add(new { Inning = i + 1, Over = over, Ball = ball });
                        if (++p.Wickets[i] >= 10 || next >= order.Count) return;
                        shown[shown[0] == striker ? 0 : 1] = next;
                        assign = true;
                        striker = next++;
                    }
                    else
                    {
                        double r = (roll - pOut) / (1 - pOut);
                        int runs = r < p6 ? 6 : r < p6 + p4 ? 4 : r < p6 + p4 + 0.02 ? 3 : r < p6 + p4 + 0.13 ? 2 : r < p6 + p4 + 0.45 ? 1 : 0;
                        string type = runs == 6 ? "BALL_OUT_OF_FIELD" : runs == 4 ? "BALL_HIT_BOUNDARY" : "BATSMAN_DO_" + runs + "_RUN";
                        s.RunsScored += runs;
                        b.RunsLost += runs;
                        if (runs == 4) s.Scored4++;
                        if (runs == 6) s.Scored6++;
                        p.Runs[i] += runs;
                        p.Events.Add(Event(order[striker], type, i + 1, over, ball, detail));
                        if (runs >= 4)
                        {
                            p.Highlights.Add(new { inning = i + 1, over, ball, score = p.Runs[i], mainActor = order[striker], eventType = type, additionalActors = new Dictionary<string, string>() });
                            p.Selected.Add(new { Inning = i + 1, Over = over, Ball = ball });
                        }
                        if (runs % 2 == 1) (striker, other) = (other, striker);
                    }
                    if (target >= 0 && p.Runs[i] > target) return;
                }
                (striker, other) = (other, striker);
            }
        }

        static Stat StatOf(Played p, Guid id, Guid club)
        {
            if (!p.Stats.TryGetValue(id, out var s)) p.Stats[id] = s = new Stat { Club = club };
            return s;
        }

        /// <summary>The match is over: scores are posted and the clubs that played get its rewards.</summary>
        public void Finish(MatchData m)
        {
            if (!Records.TryGetValue(m.ID, out var p)) p = Play(m);
            int home = p.Batting[0] == m.HomeClub.ID ? 0 : 1;
            m.HomeScore = p.Runs[home];
            m.AwayScore = p.Runs[1 - home];
            m.HomeWickets = p.Wickets[home];
            m.AwayWickets = p.Wickets[1 - home];
            m.MatchDone = true;
            if (p.Applied) return;
            p.Applied = true;
            foreach (var team in new[] { p.Home, p.Away })
            {
                foreach (var pl in team.Squad.Players)
                {
                    if (!p.Stats.TryGetValue(pl.ID, out var s) || s.Club != team.Club.ID) continue;
                    pl.Condition = Math.Max(0, pl.Condition - 10);
                    pl.MatchPlays++;
                    pl.RunCounts += s.RunsScored;
                    pl.WicketCounts += s.WicketsTaken;
                    pl.Stats.MatchesPlayed++;
                    pl.Stats.TotalMatchesPlayed++;
                    pl.Stats.Runs += s.RunsScored;
                    pl.Stats.TotalRuns += s.RunsScored;
                    pl.Stats.WicketsDowned += s.WicketsTaken;
                    if (s.RunsScored >= 100) pl.Stats.Centuries++;
                    if (p.ManOfMatch == pl.ID) pl.Stats.MVPs++;
                    pl.Stats.StrikeRate = pl.Stats.TotalRuns * 100f / Math.Max(1, pl.MatchPlays * 12);
                    pl.Stats.Form = (pl.Stats.Form + (Won(m, team.Club.ID) ? "W" : "L")).Substring(Math.Max(0, pl.Stats.Form.Length - 4));
                    pl.PlayerForm = pl.Stats.Form;
                }
                // League matches pay; cup games count only toward the cup's points and daily quests.
                var account = Accounts.Values.FirstOrDefault(a => a.Team == team);
                if (account == null || m.LeagueType != CompetitiveType.League) continue;
                var reward = Reward(m, team);
                team.User.money += reward.Money;
                team.User.goldCoin += reward.TokenForHomeTeam + reward.TokenForPlayedMatch + reward.TokenForWinMatch;
                decimal tickets = Tickets(m, team);
                Earn(account, "CompetitivePrize", reward.Money - tickets);
                Earn(account, "TicketSale", tickets);
                if (Won(m, team.Club.ID))
                {
                    Count(account, "Winner");
                    team.Squad.ManagerFame += (int)Config["ClubFameConfig"]["FameAddForClubWin"];
                    decimal bonus = WinBonus(team);
                    team.User.money -= bonus;
                    Earn(account, "WinBonus", -bonus);
                }
                UpdateSquad(team);
            }
        }

        public bool Won(MatchData m, Guid club) => m.HomeClub.ID == club ? m.HomeScore > m.AwayScore : m.AwayScore > m.HomeScore;

        public decimal WinBonus(Team t) =>
            (decimal)(BaseMoney(t.Club.ClubLevel) * (double)Config["WinBonusModifier"] * t.Club.WinBonus.GetValueOrDefault(CompetitiveType.League));

        double BaseMoney(int level) => (double)(Config["BaseMoneyPerLeagueLevel"][level.ToString()] ?? Config["BaseMoneyPerLeagueLevel"]["1"]);

        public class MatchReward { public Guid ID, ClubID; public decimal Money; public int HealthPack, RestPack, MoralePack, TokenForWinMatch, TokenForHomeTeam, TokenForPlayedMatch, Fans; }

        public MatchReward Reward(MatchData m, Team team)
        {
            bool won = Won(m, team.Club.ID), home = m.HomeClub.ID == team.Club.ID;
            return new MatchReward
            {
                ID = Id(m.ID + "/reward/" + team.Club.ID), ClubID = team.Club.ID,
                Money = (decimal)Math.Round(BaseMoney(team.Club.ClubLevel) * (won ? 1 : 0.4)) + Tickets(m, team),
                TokenForWinMatch = won ? 2 : 0, TokenForHomeTeam = home ? 1 : 0, TokenForPlayedMatch = 1, Fans = won ? 100 : 20,
            };
        }

        /// <summary>The home club's ticket money from a match.</summary>
        decimal Tickets(MatchData m, Team team) =>
            m.HomeClub.ID == team.Club.ID ? team.Club.StadiumCapacity * team.Club.TicketPrice.GetValueOrDefault(CompetitiveType.League) / 10 : 0;

        public class Entry { public Guid Club; public int Played, Won, Lost, Points, For, Against, BallsFor, BallsAgainst; public List<string> Form = new List<string>(); }

        public List<Entry> Standing(League league)
        {
            var table = league.Clubs.ToDictionary(c => c, c => new Entry { Club = c });
            foreach (var m in league.Matches.Where(x => x.MatchDone).OrderBy(x => x.Time))
            {
                var p = Records[m.ID];
                for (int side = 0; side < 2; side++)
                {
                    Guid c = side == 0 ? m.HomeClub.ID : m.AwayClub.ID;
                    int inn = p.Batting[0] == c ? 0 : 1;
                    var e = table[c];
                    bool won = Won(m, c);
                    e.Played++;
                    if (won) { e.Won++; e.Points += 2; } else e.Lost++;
                    e.For += p.Runs[inn];
                    e.Against += p.Runs[1 - inn];
                    e.BallsFor += p.Wickets[inn] >= 10 ? 120 : p.Balls[inn];
                    e.BallsAgainst += p.Wickets[1 - inn] >= 10 ? 120 : p.Balls[1 - inn];
                    e.Form.Add(won ? "WinNormal" : "Lose");
                }
            }
            return table.Values.OrderByDescending(e => e.Points).ThenByDescending(NetRunRate).ToList();
        }

        public static float NetRunRate(Entry e) =>
            e.BallsFor == 0 || e.BallsAgainst == 0 ? 0 : (float)Math.Round(e.For * 6.0 / e.BallsFor - e.Against * 6.0 / e.BallsAgainst, 3);

        public List<string> History(Guid club, int count = 5)
        {
            var account = Accounts.Values.FirstOrDefault(a => a.League.Clubs.Contains(club));
            if (account == null) return new List<string>();
            return account.League.Matches.Where(m => m.MatchDone && (m.HomeClub.ID == club || m.AwayClub.ID == club))
                .OrderByDescending(m => m.Time).Take(count).Select(m => Won(m, club) ? "WinNormal" : "Lose").ToList();
        }

        // ---------------------------------------------------------------- accounts: money, counters, achievements

        public void Earn(Account a, string ledger, decimal amount)
        {
            var today = Now.Date;
            if (a.LedgerDay != today) { a.Today.Clear(); a.LedgerDay = today; }
            a.Today[ledger] = a.Today.GetValueOrDefault(ledger) + amount;
            a.Season[ledger] = a.Season.GetValueOrDefault(ledger) + amount;
        }

        public void Count(Account a, string counter, int by = 1) => a.Counters[counter] = a.Counters.GetValueOrDefault(counter) + by;

        /// <summary>
        /// Progress of each achievement type from the account's counters (keyed by the type, as the client reads it); reaching
        /// the target unlocks it (an achievement has an entry only from then on). Its tokens are paid when the client is notified.
        /// </summary>
        public void UpdateAchievements(Account a)
        {
            var user = a.Team.User;
            foreach (var ach in Config["AchievementDetails"].AsArray())
            {
                int id = (int)ach["ID"];
                int progress = a.Counters.GetValueOrDefault((string)ach["Type"]);
                user.AchievementProgressData[(int)Enum.Parse<AchievementType>((string)ach["Type"])] = progress;
                if (progress >= (int)ach["Target"] && user.Achievements.GetValueOrDefault(id) == AchievementStatus.Locked)
                    user.Achievements[id] = AchievementStatus.Unlocked;
            }
        }

        public void Grant(Account a, string reward, double amount)
        {
            var u = a.Team.User;
            switch (reward)
            {
                case "Cash": u.money += (decimal)amount; break;
                case "Token": u.goldCoin += (int)amount; break;
                case "HealthPack": u.healthPacks += (int)amount; break;
                case "MoralePack": u.moralePacks += (int)amount; break;
                case "RestPack": u.recoveryPacks += (int)amount; break;
            }
        }

        /// <summary>Due facility rewards: health care makes health packs and therapy rest packs, each cycle.</summary>
        public void CollectFacilityRewards(Account a)
        {
            var now = Now;
            var ground = Config["GroundConfig"];
            foreach (var key in a.FacilityRewards.Keys.ToList())
            {
                if (a.FacilityRewards[key] > now) continue;
                var type = (FacilityType)int.Parse(key);
                int level = a.Team.Club.Ground.GetValueOrDefault(type, 1);
                var model = ground[type + "Facility"]?.AsArray().FirstOrDefault(x => (int)x["Level"] == level);
                if (model == null) continue;
                if (type == FacilityType.HealthCare) a.Team.User.healthPacks += (int)model["HealthPackGenerationRate"];
                if (type == FacilityType.Therapy) a.Team.User.recoveryPacks += (int)model["RestPackGenerationRate"];
                a.FacilityRewards[key] = now.AddDays((int)model["CycleDate"]);
            }
        }

        /// <summary>A finished upgrade raises the facility's level.</summary>
        public void CheckUpgrade(Team t)
        {
            var club = t.Club;
            if (club.CurrentFacilityUpgrade == FacilityType.None || club.FacilityUpgradeDoneDate > Now) return;
            club.Ground[club.CurrentFacilityUpgrade] = club.Ground.GetValueOrDefault(club.CurrentFacilityUpgrade, 1) + 1;
            if (club.CurrentFacilityUpgrade == FacilityType.Stadium)
            {
                var seat = Config["GroundConfig"]["StadiumFacility"].AsArray().FirstOrDefault(x => (int)x["Level"] == club.Ground[FacilityType.Stadium]);
                if (seat != null) club.StadiumCapacity = (int)(double)seat["Seat"];
            }
            club.CurrentFacilityUpgrade = FacilityType.None;
        }
    }
}
