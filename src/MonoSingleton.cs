using UnityEngine;

/// <summary>
/// Unlike GlobalMonoSingleton, this is neither kept across scenes nor does it destroy duplicates.
/// Only the first instance to wake becomes the singleton.
/// </summary>
public abstract class MonoSingleton<T> : MonoExtension where T : MonoBehaviour
{
	protected static T singleton;
	
	/// <summary>
	/// get reference to Singleton Instance
	/// </summary>
	/// <returns>Singleton MonoBehaviour</returns>
    public static T _Get
    {
        get
        {
            if (null == singleton) {
                // Find it in scene.
                singleton = FindObjectOfType(typeof(T)) as T;

                // Create if there is no one in scene.
                if (null == singleton) {
                    // Create object if it is missing.
					singleton = new GameObject("_" + typeof(T)).AddComponent<T>();
                }             
            }
			
            return singleton;
        }
    }
	
    protected override void OnAwake()
    {	
        if (null == singleton) {
            singleton = this as T;
        }
		
		// BeforeStart runs on every instance, not only on the one that becomes the singleton.
		BeforeStart();
    }
	
    protected override void OnRelease()
    {
		OnDelete();
		
		// Destroying any instance clears the static reference, even an instance that was not the
		// singleton.
		singleton = null;
	}
	
    // 启动延时.
	protected virtual void BeforeStart() {}

    protected virtual void OnDelete() {}
}
