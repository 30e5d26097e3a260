// Stand-in for the SmartLevelsMap plug-in: the levels on the map and the one the avatar stands on.
using UnityEngine;

namespace Assets.Plugins.SmartLevelsMap.Scripts
{
    public class MapLevel : MonoBehaviour
    {
        void Awake()
        {
            // The avatar starts on the first level.
            if (!LevelsMap.s_avatarLevel)
                LevelsMap.s_avatarLevel = this;
        }

        public void OnMouseButtonDown()
        {
            Debug.Log("The avatar goes to " + gameObject.name);
            LevelsMap.s_avatarLevel = this;
        }
    }

    public static class LevelsMap
    {
        internal static MapLevel s_avatarLevel;

        public static MapLevel GetAvatarOnLevel()
        {
            return s_avatarLevel;
        }
    }
}
