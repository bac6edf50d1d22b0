using UnityEngine;

/// <summary>
/// One live instance per type. The first instance is kept through scene loads; a copy that a later
/// scene brings along destroys itself in Awake, before its Start can run. GetInstance may be null
/// while no instance has woken yet.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T instance;

    public static T GetInstance
    {
        get
        {
            if (instance == null)
                instance = (T)FindObjectOfType(typeof(T));
            return instance;
        }
    }

    protected virtual void Awake()
    {
        if (instance == null)
            instance = this as T;

        if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }
}
