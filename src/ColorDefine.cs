/*
 * Holds the game's fixed palette as hex strings, and for some entries a Color built from that
 * string by the ToColor extension when the class is first used. Entries without a _C twin, such as
 * GREEN or GET_EXP, exist only as strings, so code needing a Color from them must convert it
 * itself.
 */
using UnityEngine;

public class ColorDefine
{
    public static readonly string WHITE = "#ffffff";
    /// <summary>
    /// Static fields initialize in declaration order, so each _C field must stay below its string;
    /// placed above it, ToColor would receive null.
    /// </summary>
    public static readonly Color WHITE_C = WHITE.ToColor();
    public static readonly string GREEN = "#0A3D00";
    public static readonly string LIGHTGREEN = "#A3FF47";
    public static readonly Color LIGHTGREEN_C = LIGHTGREEN.ToColor();
    public static readonly string GOODSTATUS = "#FFED45";
    public static readonly Color GOODSTATUS_C = GOODSTATUS.ToColor();
    public static readonly string BADSTATUS = "#FF64E1";
    public static readonly Color BADSTATUS_C = BADSTATUS.ToColor();
    public static readonly string RED = "#ff1212";
    public static readonly Color RED_C = RED.ToColor();
    public static readonly string BLUE = "#1298ff";
    public static readonly string LIGHTBLUE = "#00D8FF";
    public static readonly Color LIGHTBLUE_C = LIGHTBLUE.ToColor();
    public static readonly string YELLOW = "#fff441";
    public static readonly Color YELLOW_C = YELLOW.ToColor();
    public static readonly string DELETE_BTN = "#FF0000";
    public static readonly string ORANGE = "#FF3A00";
    public static readonly Color ORANGE_C = ORANGE.ToColor();
    public static readonly string PURPLE = "#FD00C3";
    public static readonly Color PURPLE_C = PURPLE.ToColor();
    public static readonly string GET_ITEM_NORMAL = "#42C9F4";
    public static readonly string GET_ITEM_RARE = "#FF74FB";
    public static readonly string GET_COIN = "#FFED8B";
    public static readonly string GET_EXP = "#96FFC7";
}
