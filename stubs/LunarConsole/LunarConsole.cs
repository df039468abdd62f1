// Stand-in for Lunar Mobile Console: there is no console here, so its actions are not kept.
using UnityEngine;

namespace LunarConsolePlugin
{
    public class LunarConsole : MonoBehaviour
    {
        public static LunarConsole instance;

        private void Awake()
        {
            instance = this;
        }

        public static void UnregisterAllActions(object target)
        {
        }
    }
}
