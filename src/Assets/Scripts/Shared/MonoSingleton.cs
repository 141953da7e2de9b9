using UnityEngine;

namespace Assets.Scripts.Shared
{
    /// <summary>
    /// A behaviour whose Instance is the component once it has woken, and null while there is none.
    /// </summary>
    public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T) this;
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
        }
    }
}
