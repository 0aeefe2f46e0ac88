using UnityEngine;

public static class ColorUtil
{
    /// <summary>
    /// The colour GlobalSettings.LeagueColorList holds for the competition, in CompetitiveType order;
    /// white where the list has none.
    /// </summary>
    public static Color GetCompetitiveColor(this CompetitiveType type)
    {
        GlobalSettings settings = GlobalSettings.Instance;
        int index = (int)type;
        if (settings == null || settings.LeagueColorList == null || index >= settings.LeagueColorList.Count)
            return Color.white;
        return settings.LeagueColorList[index];
    }
}
