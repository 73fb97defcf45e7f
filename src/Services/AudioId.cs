namespace Alsanor.Adv5.Services
{
    /// <summary>
    /// Sound effects; each is the asset of its own name in the sound bundle.
    /// </summary>
    public enum AudioId
    {
        end_round_bonus_counter,
        end_round_bonus_fadein,
        end_round_bonus_move_to_stars,
        end_round_score_fadein,
        iso_item_place,
        mastery_box_earned,
        photobook_match_puzzle_pieces,
        photobook_open,
        photobook_puzzle_done,
        photobook_turn_page_left,
        photobook_turn_page_right,
        scenebrowser_dealing_of_cards,
        scenebrowser_new_chapter_unlocked,
        scenebrowser_new_clue_found,
        star_box_earned,
        starbox_card_collect_all,
        starbox_open_mastery,
        starbox_open_popup,
        starbox_open_star,
        starbox_wiggle_five_starbox,
        starbox_wiggle_starbox
    }
}
