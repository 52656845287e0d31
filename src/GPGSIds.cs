/*
 * Holds string constants for achievement and leaderboard IDs, so other code can refer to each
 * entry by a named field instead of repeating its literal.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// These are const fields, so their values are built into any code that reads them, and changing
/// one means rebuilding that code.
/// </summary>
public static class GPGSIds {
	public const string achievement_starter = "YOUR_ACHIEVEMENT_STARTER_ID";
	public const string leaderboard_merry_christmas_score = "YOUR_LEADERBOARD_MERRY_CHRISTMAS_SCORE_ID";
	public const string leaderboard_expert_score = "YOUR_LEADERBOARD_EXPERT_SCORE_ID";
	public const string leaderboard_double_score = "YOUR_LEADERBOARD_DOUBLE_SCORE_ID";
	public const string leaderboard_original_score = "YOUR_LEADERBOARD_ORIGINAL_SCORE_ID";
	public const string achievement_starter2 = "YOUR_ACHIEVEMENT_STARTER2_ID";
	public const string achievement_starter3 = "YOUR_ACHIEVEMENT_STARTER3_ID";
	public const string achievement_starter4 = "YOUR_ACHIEVEMENT_STARTER4_ID";
	public const string leaderboard_modern_score = "YOUR_LEADERBOARD_MODERN_SCORE_ID";
	public const string achievement_starter1 = "YOUR_ACHIEVEMENT_STARTER1_ID";
	public const string leaderboard_match_2_score = "YOUR_LEADERBOARD_MATCH_2_SCORE_ID";
}
