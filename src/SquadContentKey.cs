/// <summary>
/// String keys for the squad tactics settings, where each value is the same text as its constant
/// name. They are grouped as section keys (tactics, toss decision, batting, bowling and fielding
/// mentality, running tactics), the toss choices random, bat and bowl, and a five-step mentality
/// scale from very offensive to very defensive. After these come "_info" keys for each toss choice,
/// for five batting levels, for five bowling levels and for three fielding settings: run, normal
/// and defensive.
/// </summary>
public class SquadContentKey
{
    public const string tactics = "tactics";
    public const string toss_decision = "toss_decision";

    public const string batting_mentality = "batting_mentality";
    public const string bowling_mentality = "bowling_mentality";
    public const string fielding_mentality = "fielding_mentality";

    public const string random_toss = "random_toss";
    public const string bat_toss = "bat_toss";
    public const string bowl_toss = "bowl_toss";

    public const string voffensive = "voffensive";
    public const string offensive = "offensive";
    public const string normal = "normal";
    public const string defensive = "defensive";
    public const string vdefensive = "vdefensive";

    public const string running_tactics = "running_tactics";

    public const string toss_random_info = "toss_random_info";
    public const string toss_bat_info = "toss_bat_info";
    public const string toss_bowl_info = "toss_bowl_info";

    public const string bat_voff_info = "bat_voff_info";
    public const string bat_off_info = "bat_off_info";
    public const string bat_norm_info = "bat_norm_info";
    public const string bat_def_info = "bat_def_info";
    public const string bat_vdef_info = "bat_vdef_info";

    public const string bowl_voff_info = "bowl_voff_info";
    public const string bowl_off_info = "bowl_off_info";
    public const string bowl_norm_info = "bowl_norm_info";
    public const string bowl_def_info = "bowl_def_info";
    public const string bowl_vdef_info = "bowl_vdef_info";

    public const string field_run_info = "field_run_info";
    public const string field_norm_info = "field_norm_info";
    public const string field_def_info = "field_def_info";
}
