/*
 * String keys that name the stored best score and the wall-hit count for each of the four play
 * modes: down, up, dash and random flight.
 */
using UnityEngine;

public static class GameConstants {
    public const string best_score_downmode = "best_score_downmode";
    public const string best_score_upmode = "best_score_upmode";
    public const string best_score_dashmode = "best_score_dashmode";//冲刺模式的最高分
    public const string best_score_flymode = "best_score_flymode";//随机飞行模式的最高分
    /// <summary>
    /// Each count key pairs with the score key of the same mode above.
    /// </summary>
    public const string best_count_dashmode = "best_count_dashmode";//冲刺模式的撞墙次数
    public const string best_count_downmode = "best_count_downmode";//下落模式的撞墙次数
    public const string best_count_upmode = "best_count_upmode";//上升模式的撞墙次数
    public const string best_count_flymode = "best_count_flymode";//随机飞行模式的撞墙次数
}
