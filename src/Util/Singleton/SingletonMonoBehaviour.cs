using UnityEngine;

namespace Util.Singleton
{
    /// <summary>
    /// The one instance of T in the loaded scenes
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        /// <summary>
        /// The instance, found among the loaded objects when it is not set yet
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                }

                return instance;
            }
        }

        protected virtual void Awake()
        {
            // A second instance of T removes itself, so the first one stays the only one.
            if (Instance != this)
            {
                Destroy(gameObject);
                return;
            }

            Initialize();
        }

        /// <summary>
        /// Called once from Awake on the instance that stays
        /// </summary>
        protected virtual void Initialize()
        {
        }

        /// <summary>
        /// Called when the instance is destroyed
        /// </summary>
        protected virtual void DestroyEvent()
        {
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
                DestroyEvent();
            }
        }
    }
}
