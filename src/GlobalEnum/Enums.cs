/*
 * Groups three enums: ambient ids from 1200, background music ids from 10001 with NONE at 0, and
 * damage result kinds.
 */
namespace GlobalEnum {

    public enum AMBIENT {
        NONE = 1200,
        forest = 1201,
        river = 1202,
        ocean = 1203,
        lava = 1204,
        wind = 1205,
    }

    public enum BGM {
        NONE = 0,
        MAINBGM = 10001,
        pud_field3 = 10002,
        pud_field4 = 10003,
    }

    /// <summary>
    /// No explicit values are given, so NONE is 0 and each later kind counts up by one.
    /// </summary>
    public enum CAL_DAMAGE_RESULT_TYPE {
        NONE,
        NORMAL,
        CRI,
        MISS,
        LUCKY,
        RECOVERHP,
        RECOVERSP,
        TOTAL_DAMAGE,
        NO_SP,
        STUN,
        SLOW,
        FRENZY,
        ATKDOWN,
        HITDOWN,
        GUARDBREAK,
        REFLECT
    }
}
