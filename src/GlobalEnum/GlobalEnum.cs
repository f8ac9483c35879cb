/*
 * Defines shared enumerations used across the program and contains no logic. TextKey and
 * NONCONSUMEABLE_ITEM attach strings to members through Description attributes. The sound-effect
 * enums begin at separate base values.
 */
using System;
using System.ComponentModel;

namespace GlobalEnum
{
    /// <summary>
    /// With no explicit values, IDLE is 0, so default(CHARACTER_ACTION) and an uninitialised field
    /// of this type read as IDLE.
    /// </summary>
    public enum CHARACTER_ACTION
    {
        IDLE,
        MOVE,
        ATTACK,
        DEAD
    }

    /// <summary>
    /// Each Description holds the Japanese text, then '#', then the English text, so every string
    /// here contains exactly one '#'. A new entry must keep that single separator and must not use
    /// '#' inside either text.
    /// </summary>
    public enum TextKey
    {
        [Description(@"名前を入力してください。#Please enter your name.")]
        enter_your_name,

        /// <summary>
        /// Entries that need line breaks use regular strings so "\n" becomes a newline. In the
        /// @-verbatim strings used elsewhere, "\n" would stay as a backslash and an n.
        /// </summary>
        [Description("報告みて、「氷ｘ10」もらえますよ\n見る？。#Do you want to watch ads\nfor 「ice x 10」")]
        ads_alert,

        [Description(@"スタート。#Start")]
        start,

        [Description(@"ランキング。#Ranking")]
        ranking,

        /// <summary>
        /// The &lt;color=red&gt; tags are stored in the string itself. They appear in both language
        /// halves, so both sides of the '#' carry the same markup.
        /// </summary>
        [Description("モンスターたちが住んでいる世界に\n飛び込みますか。\n\n<color=red>Google Play Storeに移動</color>\n「2DRPGアクションゲームぴょんぴょんしよう」#Do you want to sneak peek \nwhere these monsters live?\n\n<color=red>Visit Google Play Store</color>\n「2D Action RPG PyonPyonMonster」")]
        mumualert,

        [Description("「アニマルタワー」へようこそ。\nこのゲームはアニマルの棟をどこまで\n高くつめられるゲームです。#Welcome to 「Animal Tower」.\nTry to build an animal tower as high as you can.")]
        tutorial1,

        [Description("左上にあるアニマルアイコンをドラッグして\n真ん中の台にドロップしてみましょう。#Let's try to drop the animals.\nThe icon is at the upper right.\nTry to drop it on the brick in the middle.")]
        tutorial2,

        [Description("おお、いいね！\nあと6回でアニマルをドロップしたら、\n次のアニマルは氷状態で出てくるよ。\n氷状態アニマルは一回止まったら、もう動かない。\n壁作る時にはいいかも。#Oh, nice! \nIf you drop the animal 6 more times.\nThe next animal will come out in ice condition.\nIce condition Animal will not move once it's stoped.\nIt might be good when you making a wall.")]
        tutorial3,

        [Description("ちなみに氷アイコンの左下の「+」ボタン押したら、\n氷状態アニマルx10もらえるよ！#By the way,\nIf you press the  button in the lower left corner of the ice icon,\nYou will get an ice condition animal x10!")]
        tutorial4,

        [Description("Gyro付き端末はVRモード遊べますよ。\n左上のボタンを押してみてくださいね。#Phone with Gyro can play VR mode.\nTry press the VR button on the top left.")]
        tutorial5,

        [Description(@"リトライしますか？#Do you want to retry?")]
        retry,

        [Description(@"ギブアップしますか？#Do you want to ext?")]
        exit,

    }

    /// <summary>
    /// Default value is JPN (0), so a LANGUAGE that was never set selects the Japanese half of the
    /// TextKey descriptions' text.
    /// </summary>
    public enum LANGUAGE
    {
        JPN,
        ENG
    }

    public enum DIRECTION
    {
        STAY,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }

    public enum DROPTYPE
    {
        EQUIPMENT,
        COIN,
        EGG,
        CARD,
        ITEM
    }

    /// <summary>
    /// Only two values are named here. Any other int can still be cast to DROPCODE without matching
    /// a member.
    /// </summary>
    public enum DROPCODE
    {
        NONE = 0,
        DROPALL = 999999
    }

    public enum MAP_STATUS
    {
        HIDE,
        NORMAL,
        FULL
    }

    public enum STATUS_POINT
    {
        STR,
        INT,
        VIT,
        AGI,
        DEX,
        LUK
    }


    public enum SCENE
    {
        //最初のシーン
        Launch,
        //ロビー
        Lobby,
        //ゲーム
        Game,
    }

    /// <summary>
    /// NONE has no Description, unlike the other members. A lookup of its Description attribute
    /// therefore finds none.
    /// </summary>
    public enum NONCONSUMEABLE_ITEM
    {
        NONE,
        [Description(@"storeid.autoatk")]
        auto_atk,
        [Description(@"storeid.autoitem")]
        auto_item,
        [Description(@"storeid.exp1")]
        exp_1,
        [Description(@"storeid.exp2")]
        exp_2,
        [Description(@"storeid.exp3")]
        exp_3,
        [Description(@"storeid.exp4")]
        exp_4,
        [Description(@"storeid.exp5")]
        exp_5
    }


    /// <summary>
    /// Starting at 800 makes ui_alert 801 through ui_save 812. With SE_ATK at 0–57, SE_GAME at
    /// 200–205 and SE_OTHER at 1000, the numeric ranges of the sound enums do not overlap as
    /// written.
    /// </summary>
    public enum SE_UI
    {
        NONE = 800,
        ui_alert,
        ui_alert2,
        ui_open,
        ui_close,
        ui_select,
        ui_lvup_1,
        ui_lvup_2,
        ui_buy,
        ui_sub_open,
        ui_btn1,
        ui_evo,
        ui_save
    }

    /// <summary>
    /// Values are explicit and consecutive from 1 (atk_normal) to 57 (atk_stun). NONE takes 0
    /// implicitly.
    /// </summary>
    public enum SE_ATK
    {
        NONE,
        atk_normal = 1,
        atk_critical = 2,
        atk_dog = 3,
        atk_dog_2 = 4,
        atk_cat_1 = 5,
        atk_cat_2 = 6,
        atk_female_1 = 7,
        atk_female_2 = 8,
        atk_female_3 = 9,
        atk_female_4 = 10,
        atk_female_5 = 11,
        atk_goat = 12,
        atk_mace_0 = 13,
        atk_mace_1 = 14,
        atk_mace_2 = 15,
        atk_men_1 = 16,
        atk_miss_0 = 17,
        atk_miss_1 = 18,
        atk_miss_2 = 19,
        atk_range_0 = 20,
        atk_range_1 = 21,
        atk_rod_1 = 22,
        atk_swordaxe_1 = 23,
        atk_swordaxe_2 = 24,
        atk_swordaxe3 = 25,
        atk_reflect = 26,
        atk_beast_1 = 27,
        atk_beast_2 = 28,
        atk_beast_3 = 29,
        atk_beast_4 = 30,
        atk_ghost_1 = 31,
        atk_kiss_1 = 32,
        atk_oth_1 = 33,
        atk_oth_2 = 34,
        atk_oth_3 = 35,
        atk_oth_4 = 36,
        atk_oth_5 = 37,
        atk_oth_6 = 38,
        atk_oth_7 = 39,
        atk_oth_8 = 40,
        atk_oth_9 = 41,
        atk_sheep_1 = 42,
        atk_slime_1 = 43,
        atk_zombie_1 = 44,
        atk_zombie_2 = 45,
        atk_oth_10 = 46,
        atk_pig = 47,
        atk_racoon = 48,
        atk_emoangry = 49,
        atk_emosurprise = 50,
        atk_bird1 = 51,
        atk_frenzy = 52,
        atk_guardbreak = 53,
        atk_shadow = 54,
        atk_slow = 55,
        atk_statusdown = 56,
        atk_stun = 57
    }

    public enum SE_GAME
    {
        /// <summary>
        /// levelup becomes 201 and playerlevelup 205, following on from this base.
        /// </summary>
        NONE = 200,
        levelup,
        player_jump,
        dead,
        warp,
        playerlevelup
    }

    public enum SE_OTHER
    {
        NONE = 1000
    }

    /// <summary>
    /// No explicit values, so members number from 0 (ui_close) to 6 (swapmenu) in declaration
    /// order. Reordering them changes those numbers.
    /// </summary>
    public enum ThrottleTask
    {
        ui_close,
        addexp,
        fullrecover,
        lockmenuexp,
        combo,
        lvup,
        swapmenu
    }
}
