/*
 * Exposes the shared CommonData and MonsterData assets through a scene singleton.
 */
using UnityEngine;
using GlobalEnum;

public class LocalData : MonoSingleton<LocalData>
{
    [SerializeField]
    public CommonData commonData;
    [SerializeField]
    public MonsterData monsterData;
}
