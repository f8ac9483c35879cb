using UnityEngine;
public class Define
{
    // 오토 공격 시간
    public static int autoAtkTimerSec = 3600;
    // 오토 줍기 시간
    public static int autoItemTimerSec = 3600;

    // 돈 2배 시간 (초)
    public static int goldx2TimerSec = 3600;
    // 공격력 2배 시간 (초)
    public static int atkx2TimerSec = 3600;
    // 공속 2배 시간 (초)
    public static int atkspdx2TimerSec = 3600;
    // 드랍 2배 시간 (초)
    public static int dropx2TimerSec = 3600;
    // EXP 2배 시간 (초)
    public static int expplusTimerSec = 3600;
    // Friend 2배 시간 (초)
    public static int friendTimerSec = 6 * 3600;

    // 전체 자동(공격) 켬/끔
    public static bool AutoAtkMode = false;
    // 전체 자동(줍기) 켬/끔
    public static bool AutoItemMode = false;




    public static int MAPSIZE = 0;
    public static int BLOCKRATE = 0;
    public static int MONSTER_IN_MAP = 20;

    public static GlobalEnum.LANGUAGE CURRENT_LANG = GlobalEnum.LANGUAGE.ENG;



    /// <summary>
    /// 최대 적용 회피값(perfect도 포함)
    /// </summary>
    public static float MAXMOVESPEED = 18.0f;
    /// <summary>
    /// 최대 적용 퍼펙닷지값
    /// </summary>
    public static float MAXPERFECTDOGGE = 50.0f;
    /// <summary>
    /// 최대 적용 크리티컬값
    /// </summary>
    public static float MAXCRITICAL = 70.0f;
    /// <summary>
    /// 최대 적용 공격필요시간
    /// </summary>
    public static float MAXATTACKSPEED = 0.03f;
    /// <summary>
    /// 최대 적용 방어력
    /// </summary>
    public static float MAXDEFENSE = 80.0f;


    // 아이템 최대 등급
    public static float MAX_EQUIP_RANK = 6.0f;
    public static float GLOBAL_SPEED = 2.2f;
    public static int MAX_DAMAGE = 999999;
    public static int MAX_HPSP = 2100000000;
    public static int MAX_CHAR_LEVEL = 255;
    public static int NO_CHARGE_SKILL_AT_DEX = 3500;
    public static float MAX_REDUCE_CHARGE_PERCENT = 0.9f;
    public static readonly float hpRegen_perLv = 35.0f;
    public static readonly float spRegen_perLv = 7.0f;
    public static readonly float hpPlus_perLv = 350.0f;
    public static readonly float spPlus_perLv = 80.0f;
    public static readonly float atkPlus_perLv = 15.0f;
    public static readonly float mAtkPlas_perLv = 25.0f;
    public static readonly float defPlus_perLv = 0.15f;
    public static readonly float fleePlus_perLv = 10.0f;
    public static readonly float hitPlus_perLv = 13.0f;
    public static readonly float atkSpeedPlus_perLv = 0.01f;
    public static readonly float moveSpeedPlus_perLv = 0.3f;
    public static readonly float perFectDodgePlus_perLv = 0.15f;



    // 캐릭터 스탯 포인트 수치

    public static readonly float strPlus_perLv = 3.0f;
    public static readonly float intPlus_perLv = 3.0f;
    public static readonly float dexPlus_perLv = 3.0f;
    public static readonly float vitPlus_perLv = 3.0f;
    public static readonly float agiPlus_perLv = 3.0f;
    public static readonly float lukPlus_perLv = 3.0f;


    /// <summary>
    /// 상태이상을 주는 플레이어 이펙트 액티브 스킬 전용
    /// </summary>
    public static readonly float damageEverySecons_perLv = 100.0f;
    // 플레이어 스킬 퍼센트
    /// <summary>
    /// 광역버프 플레이어 스킬 전용
    /// </summary>
    public static readonly float aoePhysicleDamagePercent_perLv = 0.3f;
    /// <summary>
    /// 다중공격 플레이어 스킬 전용
    /// </summary>
    public static readonly float multiplePhysicleAttack_perLv = 0.1f;
    /// <summary>
    /// 데미지 빈사 플레이어 스킬 전용
    /// </summary>
    public static readonly float reflectDamagePercent_perLv = 2.0f;
    /// <summary>
    /// 흡수시 최대치 년퍼센트 계산
    /// </summary>
    public static readonly float hpDrain_perLv = 1.0f;
    public static readonly float spDrain_perLv = 0.5f;
    /// <summary>
    /// 딜레이조절 레벨당 퍼센트
    /// </summary>
    public static readonly float doubleAttackPercent_perLv = 0.7f;
    public static readonly float tripleAttackPercent_perLv = 0.5f;
    public static readonly float quadAttackPercent_perLv = 0.3f;
    public static readonly float criticalPercent_perLv = 0.3f;
    /// <summary>
    /// 상태이상 타임 초
    /// </summary>
    public static readonly float slow_time = 4.0f;
    public static readonly float stun_time = 1.0f;
    public static readonly float frenzy_time = 4.0f;
    /// <summary>
    /// 몹에게 거는 던운 제한시간
    /// </summary>
    public static readonly float atkdown_time = 12.0f;
    public static readonly float hitdown_time = 12.0f;
    public static readonly float guardbreak_time = 12.0f;
    /// <summary>
    /// 설정 가능한 최대 체력, 체력 소모량
    /// </summary>
    public static readonly int maxSubCharHealHp = 9999;
    public static readonly int maxSubCharHealSp = 999;

    /// <summary>
    /// 페이트 드레인류 약?최대 체력 흡수 소모량
    /// </summary>
    public static readonly int maxDrainHp = 9999;
    public static readonly int maxDrainSp = 999;

    public static Vector3 vFlip = new Vector3(0.0f, 180.0f, 0.0f);


    public static readonly int maxEquipmentCount = 300;
    public static readonly int maxCardCount = 300;
    public static readonly int maxItemCount = 300;

    public static int minNormalGiftId = 10000;
    public static int maxNormalGiftId = 18000000;
}
