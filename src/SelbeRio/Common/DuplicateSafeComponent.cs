using UnityEngine;

namespace SelbeRio.Common
{
    /// <summary>
    /// Only the first live instance runs SafeStart; a later one destroys its GameObject.
    /// </summary>
    public abstract class DuplicateSafeComponent<T> : MonoBehaviour where T : DuplicateSafeComponent<T>
    {
        private static T liveInstance;

        private void Start()
        {
            if (liveInstance != null && liveInstance != this)
            {
                Destroy(gameObject);
                return;
            }

            liveInstance = (T)this;
            SafeStart();
        }

        protected abstract void SafeStart();

        protected virtual void OnDestroy()
        {
            if (liveInstance == this)
                liveInstance = null;
        }
    }
}
