/*
 * Generic singleton base: Instance finds the first live T on first use and caches it. Awake
 * removes this component if it is not that instance, then calls the AfterAwake hook.
 */
using UnityEngine;

namespace VelteVia
{
  public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
  {
    private static T instance;

    public static T Instance
    {
      get {
        if (instance == null) {
          instance = (T)FindObjectOfType(typeof(T));
        }

        return instance;
      }
    }

    protected void Awake()
    {
      CheckInstance();
      AfterAwake();
    }

    protected virtual void AfterAwake()
    {
    }

    protected bool CheckInstance()
    {
      if (this == Instance) {
        return true;
      }

      DestroyImmediate(this);
      return false;
    }
  }
}
