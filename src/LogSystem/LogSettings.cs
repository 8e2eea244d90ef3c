/*
 * Asset, created from the editor, that holds the supported log types, an on/off switch and a
 * session count from 1 to 5.
 */
using UnityEngine;

namespace LogSystem
{
    [CreateAssetMenu(menuName = "Settings/LogSettings", order = -1000)]
    public class LogSettings : ScriptableObject
    {
        [EnumFlags]
        public LogType supportLogTypes;
        public bool enable = true;
        [Range(1, 5)]
        public int sessionsCount = 1;
    }
}
