/// <summary>
/// Holds game-service identifiers as string constants for thirty achievements and one leaderboard,
/// so callers refer to them by name rather than by literal. Because each field is const, its value
/// is copied into every referencing assembly at compile time, so changing one means rebuilding
/// those callers. The leaderboard entry sits between achievement entries, and the declaration order
/// carries no meaning.
/// </summary>
public static class GPGSIds {
	public const string achievement_history_does_not_remember_the_second = "ACHIEVEMENT_ID_PLACEHOLDER_01";
	public const string achievement_stamina_is_the_best = "ACHIEVEMENT_ID_PLACEHOLDER_02";
	public const string achievement_its_the_first_time = "ACHIEVEMENT_ID_PLACEHOLDER_03";
	public const string achievement_warmonger = "ACHIEVEMENT_ID_PLACEHOLDER_04";
	public const string achievement_master = "ACHIEVEMENT_ID_PLACEHOLDER_05";
	public const string achievement_the_beginning_of_the_journey = "ACHIEVEMENT_ID_PLACEHOLDER_06";
	public const string achievement_oasis_in_the_desert = "ACHIEVEMENT_ID_PLACEHOLDER_07";
	public const string achievement_i_still_can = "ACHIEVEMENT_ID_PLACEHOLDER_08";
	public const string achievement_jelly_lover = "ACHIEVEMENT_ID_PLACEHOLDER_09";
	public const string achievement_map_breaker = "ACHIEVEMENT_ID_PLACEHOLDER_10";
	public const string achievement_jelly_slayer = "ACHIEVEMENT_ID_PLACEHOLDER_11";
	public const string achievement_the_emergence_of_rare_cards = "ACHIEVEMENT_ID_PLACEHOLDER_12";
	public const string achievement_new_beginning = "ACHIEVEMENT_ID_PLACEHOLDER_13";
	public const string achievement_the_first_hurricane = "ACHIEVEMENT_ID_PLACEHOLDER_14";
	public const string achievement_card_collector = "ACHIEVEMENT_ID_PLACEHOLDER_15";
	public const string achievement_free_cards = "ACHIEVEMENT_ID_PLACEHOLDER_16";
	public const string achievement_did_you_rank_up = "ACHIEVEMENT_ID_PLACEHOLDER_17";
	public const string achievement_expert = "ACHIEVEMENT_ID_PLACEHOLDER_18";
	public const string achievement_one_step = "ACHIEVEMENT_ID_PLACEHOLDER_19";
	public const string achievement_last_win = "ACHIEVEMENT_ID_PLACEHOLDER_20";
	public const string achievement_he_does_not_blame_the_equipment = "ACHIEVEMENT_ID_PLACEHOLDER_21";
	public const string achievement_hell_die_when_he_dies = "ACHIEVEMENT_ID_PLACEHOLDER_22";
	public const string achievement_a_tasty_jelly = "ACHIEVEMENT_ID_PLACEHOLDER_23";
	public const string achievement_there_is_no_medal = "ACHIEVEMENT_ID_PLACEHOLDER_24";
	public const string achievement_hall_of_fame = "ACHIEVEMENT_ID_PLACEHOLDER_25";
	public const string achievement_attack_is_the_best = "ACHIEVEMENT_ID_PLACEHOLDER_26";
	public const string achievement_sweet_first_victory = "ACHIEVEMENT_ID_PLACEHOLDER_27";
	public const string achievement_winning_bronze_medal = "ACHIEVEMENT_ID_PLACEHOLDER_28";
	public const string achievement_i_got_a_courier = "ACHIEVEMENT_ID_PLACEHOLDER_29";

	public const string leaderboard_high_score = "LEADERBOARD_ID_PLACEHOLDER_01";
	public const string achievement_the_high_ground_is_in_front_of_you = "ACHIEVEMENT_ID_PLACEHOLDER_30";

}
