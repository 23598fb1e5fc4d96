/*
 * Editor-created asset holding the password, Liscene values, flags, usage limits and a start day,
 * whose default is the text before the first space of DateTime.Now.
 */
using System;
using UnityEngine;

namespace SELBETO
{
    [CreateAssetMenu(menuName = "创建加密配置信息")]
    public class EncrypInfo : ScriptableObject
    {
        public string Password;
        public string LisceneID;
        public string LisceneValue;
        public bool IsUnlock = false;
        public bool IsShowLogo = false;
        public bool IsLockMachine = false;
        public int UseableCount;
        public int UseableDays;
        public string StartDay = DateTime.Now.ToString().Split(' ')[0];
    }
}
