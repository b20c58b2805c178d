/*
 * Lists the music tracks and sound effects as two enums nested in an empty class. No member has an
 * explicit value, so each is numbered by its position from 0, and inserting or reordering members
 * changes the number of every member after it.
 */
using UnityEngine;

public class SoundIndex {

    public SoundIndex()
    {
    }

    public enum MusicIdx
    {
        background_music,
        playback_music1,
        playback_music2,
        playback_music3,
        playback_music4,
        playback_time_warning,
        playback_bonus_music,
    }
    
    /// <summary>
    /// The blank lines and section comments do not affect numbering: button_click is 0, and the
    /// values carry on without gaps through effect_heart.
    /// </summary>
    public enum SoundIdx
    {
	    // ---------------------------------------------------------------------
	    // GUI 피드백 사운드
	    // ---------------------------------------------------------------------
	    button_click,
	    game_middle_success,
	    score_effect_sound,
	    button_close,
	    button_use_coins,
	    button_use_gems,

	    // ---------------------------------------------------------------------
	    // 인게임 사운드
	    // ---------------------------------------------------------------------

	    effect_cat_box,
	    effect_cat_meowing_1,
	    effect_dog_cry,
	    effect_cat_unravel,
	    effect_bomb_move,
	    effect_bomb_explote,
	    effect_joker_move,
	    effect_cat_superhero,
	    effect_cat_saiyan,


	    level_finished,
	    level_not_finished,

	    star_1,
	
	    star_2,

	    star_3,

	    time_warning,

	    sel_cat_1,

	    desel_cat_1,

	    effect_nana_meowin_idle,
	    effect_nana_meowin_win,
	    effect_cat_enter,
	
	    booster_ball,

	    booster_mouse,

	    booster_necklace,

	    booster_feeder,

	    effect_bell,
	    effect_carrier,
	    effect_match,
	    effect_panel,
	    effect_sleep,
	    effect_heart,
    }
}
