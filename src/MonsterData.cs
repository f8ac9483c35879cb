/*
 * ScriptableObject listing the pieces that can spawn, each with its prefab, drop sound, two scale
 * bounds and appear rate, read by DeployMonsterManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterData : ScriptableObject
{
    public List<MonsterDatabase> monsterList;

    [System.Serializable]
    public class MonsterDatabase
    {
        public int id;
        public Monster monster;
        public GlobalEnum.SE_ATK dropSound = GlobalEnum.SE_ATK.atk_cat_1;
        public float scale = 1;
        public float scaleTo = 1;
        public int appearRate = 100;
    }
}
