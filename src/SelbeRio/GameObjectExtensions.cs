using UnityEngine;

namespace SelbeRio
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// The object's component of type T, added first when it has none.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject gameObject) where T : Component
        {
            return gameObject.GetComponent<T>() ?? gameObject.AddComponent<T>();
        }
    }
}
