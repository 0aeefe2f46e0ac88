/*
 * Maps cricket fielding positions to fixed 2D points measured in a 745 by 749 reference layout and
 * scales them to another layout size. The table has no entry for None, Batsman_A, Batsman_B,
 * Bowler_A_Right, Bowler_B_Left or Bowler_B_Right. For those, GetPos logs an error and returns
 * Vector2.zero, which the scaling overload passes through as zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class FieldPosRefUI
{
    /// <summary>
    /// Values from Slip_1 on are 1, 2, 3 and so on in declaration order.
    /// </summary>
    public enum POSNAME { None = 0, Slip_1 = 1, Slip_2, Gully, Silly_Mid_Off, Silly_Point, Silly_Mid_On, Short_Leg, Leg_Gully, Leg_Slip, Wicket_Keeper, Backward_Square_Leg, Square_Leg, Mid_Wicket, Extra_Cover, Cover, Point, Backward_Point, Short_Third_Man, Fly_Slip, Short_Fine_Leg, Mid_On, Mid_Off, Long_Leg, Deep_Fine_Leg, Third_Man, Deep_Backward_Point, Cow_Corner, Long_On, Long_Off, Deep_Cover, Deep_Extra_Cover, Deep_Point, Deep_Square_Leg, Deep_Mid_Wicket, Straight_Hit, Long_Stop, Batsman_A, Batsman_B, Bowler_A_Left, Bowler_A_Right, Bowler_B_Left, Bowler_B_Right };

    /// <summary>
    /// Reference size of the table coordinates, used only for the scaling ratios.
    /// </summary>
    private const float width = 745f;
    private const float height = 749f;
    /// <summary>
    /// Shared static table; only the reference is readonly, so entries can still be added or
    /// changed at runtime.
    /// </summary>
    public static readonly Dictionary<POSNAME, Vector2> posRef = new Dictionary<POSNAME, Vector2>() {
        { POSNAME.Slip_1             , new Vector2(-21.65f ,  142.30f)},
        { POSNAME.Slip_2             , new Vector2(-69.15f ,   92.90f)},
        { POSNAME.Gully              , new Vector2(-121.40f,   45.40f)},
        { POSNAME.Silly_Mid_Off      , new Vector2(-52.05f ,  -31.55f)},
        { POSNAME.Silly_Point        , new Vector2(-52.05f ,   29.25f)},
        { POSNAME.Silly_Mid_On       , new Vector2( 61.00f ,  -31.55f)},
        { POSNAME.Short_Leg          , new Vector2( 61.00f ,   29.25f)},
        { POSNAME.Leg_Gully          , new Vector2(127.50f ,   45.40f)},
        { POSNAME.Leg_Slip           , new Vector2( 79.05f ,   92.90f)},
        { POSNAME.Wicket_Keeper      , new Vector2(  2.10f ,   71.05f)},
        { POSNAME.Backward_Square_Leg, new Vector2(186.40f ,   92.90f)},
        { POSNAME.Square_Leg         , new Vector2(186.40f ,   20.70f)},
        { POSNAME.Mid_Wicket         , new Vector2(186.40f , - 53.34f)},
        { POSNAME.Extra_Cover        , new Vector2(-167.95f, -128.45f)},
        { POSNAME.Cover              , new Vector2(-175.55f, - 53.34f)},
        { POSNAME.Point              , new Vector2(-175.55f,   20.70f)},
        { POSNAME.Backward_Point     , new Vector2(-175.55f,   92.90f)},
        { POSNAME.Short_Third_Man    , new Vector2(-128.05f,  183.15f)},
        { POSNAME.Fly_Slip           , new Vector2( -46.35f,  230.65f)},
        { POSNAME.Short_Fine_Leg     , new Vector2( 150.30f,  169.85f)},
        { POSNAME.Mid_On             , new Vector2( 100.90f, -199.70f)},
        { POSNAME.Mid_Off            , new Vector2( -93.85f, -201.60f)},
        { POSNAME.Long_Leg           , new Vector2( 271.90f,  169.85f)},
        { POSNAME.Deep_Fine_Leg      , new Vector2( 177.85f,  266.75f)},
        { POSNAME.Third_Man          , new Vector2(-167.95f,  266.75f)},
        { POSNAME.Deep_Backward_Point, new Vector2(-264.85f,  169.85f)},
        { POSNAME.Cow_Corner         , new Vector2( 271.90f, -176.90f)},
        { POSNAME.Long_On            , new Vector2( 177.85f, -273.80f)},
        { POSNAME.Long_Off           , new Vector2(-167.95f, -273.80f)},
        { POSNAME.Deep_Extra_Cover   , new Vector2(-264.85f, -176.90f)},
        { POSNAME.Deep_Point         , new Vector2(-314.25f,   45.40f)},
        { POSNAME.Deep_Cover         , new Vector2(-314.25f, - 53.34f)},
        { POSNAME.Deep_Square_Leg    , new Vector2( 322.25f,   45.40f)},
        { POSNAME.Deep_Mid_Wicket    , new Vector2( 322.25f, - 53.34f)},
        { POSNAME.Straight_Hit       , new Vector2(  2.10f , -323.20f)},
        { POSNAME.Long_Stop          , new Vector2(  2.10f ,  315.20f)},
        { POSNAME.Bowler_A_Left      , new Vector2(  2.10f ,  -65.75f)},
    };
    /// <summary>
    /// A missing position is reported through the Unity log and gives (0, 0), not an exception.
    /// </summary>
    public static Vector2 GetPos(POSNAME posName)
    {
        Vector2 result;
        if (posRef.TryGetValue(posName, out result))
        {
            return result;
        }
        Debug.LogError("Don't have position data of posName: " + posName);
        return Vector2.zero;
    }

    public static Vector2 GetPos(POSNAME posName, float width, float height)
    {
        // The parameters hide the constants, so the class name is needed to reach the reference
        // size.
        float ratioWidth = width / FieldPosRefUI.width;
        float ratioHeight = height / FieldPosRefUI.height;

        Vector2 origin = GetPos(posName);

        // Each axis scales on its own, so a different aspect ratio stretches the layout. Example:
        // Slip_1 (-21.65, 142.30) at size 372.5 by 374.5 gives ratios 0.5 and 0.5 and the point
        // (-10.825, 71.15).
        return new Vector2(origin.x * ratioWidth, origin.y * ratioHeight);
    }
}
