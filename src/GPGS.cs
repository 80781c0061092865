/*
 * Holds string constants for game services: twenty-three achievement identifiers, one leaderboard
 * identifier and the app's package name. Every identifier constant is named after the lower-case
 * form of its value with the ID_ part dropped. For example, achievement_stylin holds
 * ACHIEVEMENT_ID_STYLIN. The entries are not grouped or sorted, so a new one can go anywhere.
 * These are const fields, so their values are compiled into each caller, and changing one means
 * rebuilding the code that uses it.
 */
using System;

public static class GPGS {
	public const String achievement_fiscal_attraction = "ACHIEVEMENT_ID_FISCAL_ATTRACTION";
	public const String achievement_no_monkey_business = "ACHIEVEMENT_ID_NO_MONKEY_BUSINESS";
	public const String achievement_christmas_comes_early = "ACHIEVEMENT_ID_CHRISTMAS_COMES_EARLY";
	public const String achievement_path_to_fame = "ACHIEVEMENT_ID_PATH_TO_FAME";
	/// <summary>
	/// This is the one entry that is not an achievement or leaderboard identifier. It is a
	/// reverse-domain package name.
	/// </summary>
	public const String package_name = "com.norsano.hollywoodrun";
	public const String achievement_goodie_bags = "ACHIEVEMENT_ID_GOODIE_BAGS";
	public const String achievement_and_i_still_look_fabulous = "ACHIEVEMENT_ID_AND_I_STILL_LOOK_FABULOUS";
	public const String achievement_i_have_nothing_to_wear = "ACHIEVEMENT_ID_I_HAVE_NOTHING_TO_WEAR";
	public const String achievement_wait_for_the_bonus_scene = "ACHIEVEMENT_ID_WAIT_FOR_THE_BONUS_SCENE";
	public const String achievement_calves_of_steel = "ACHIEVEMENT_ID_CALVES_OF_STEEL";
	public const String achievement_shining_bright = "ACHIEVEMENT_ID_SHINING_BRIGHT";
	public const String achievement_its_alive = "ACHIEVEMENT_ID_ITS_ALIVE";
	public const String achievement_double_the_fun = "ACHIEVEMENT_ID_DOUBLE_THE_FUN";
	public const String achievement_shoes_not_made_for_walking = "ACHIEVEMENT_ID_SHOES_NOT_MADE_FOR_WALKING";
	public const String achievement_throw_it_in_the_pile = "ACHIEVEMENT_ID_THROW_IT_IN_THE_PILE";
	public const String achievement_stylin = "ACHIEVEMENT_ID_STYLIN";
	public const String achievement_up_and_coming = "ACHIEVEMENT_ID_UP_AND_COMING";
	public const String achievement_mmmmultiplier = "ACHIEVEMENT_ID_MMMMULTIPLIER";
	public const String achievement_i_got_scores_multiplying = "ACHIEVEMENT_ID_I_GOT_SCORES_MULTIPLYING";
	public const String achievement_why_did_i_wear_heels = "ACHIEVEMENT_ID_WHY_DID_I_WEAR_HEELS";
	public const String achievement_new_look = "ACHIEVEMENT_ID_NEW_LOOK";
	public const String achievement_starstudded = "ACHIEVEMENT_ID_STARSTUDDED";
	public const String achievement_alist_celebrity = "ACHIEVEMENT_ID_ALIST_CELEBRITY";
	/// <summary>
	/// This is the only leaderboard identifier in the class.
	/// </summary>
	public const String leaderboard_hollywood_rush = "LEADERBOARD_ID_HOLLYWOOD_RUSH";
	public const String achievement_its_a_bird_its_a_plane = "ACHIEVEMENT_ID_ITS_A_BIRD_ITS_A_PLANE";
}
