using UnityEngine;
using Game.Extension.Utils;

public abstract class GlobalMonoSingleton<T> : MonoExtension where T : MonoBehaviour
{
	protected static T singleton;

    public static T _Get
    {
        get
        {
            // The lookup finds the instance that is in the scene, or creates a GameObject named
            // "_" plus the type name.
            if (null == singleton) {
                // Find it in scene.
                singleton = FindObjectOfType(typeof(T)) as T;

                // Create if there is no one in scene.
                if (null == singleton) {
					singleton = new GameObject("_" + typeof(T)).AddComponent<T>();
                }
            }
			
            return singleton;
        }
    }

    protected override void OnAwake()
    {
        // existed is static and is set by the first Awake, so any later instance destroys itself
        // at once.
        if (existed) {
			Debug.Log("Destroy the new monoSingleton." + name);
           UnityUtils.DestroyImmediate(gameObject);
        }
        else {
            existed = true;
			
			// If _Get ran before Awake and set another object as the singleton, BeforeStart is skipped
			// here.
			if (null != singleton && singleton != this as T) {
				return;
			}
			
			// Replace it before start.
			// Because Awake is maybe found non-singleton object from FindObjectOfType and working on it!!!
			singleton = this as T;
			// The object survives scene loads, so state set in BeforeStart stays alive across
			// scenes.
			DontDestroyOnLoad(this);
									
	        BeforeStart();	    
        }
    }
	
	
	protected static bool existed = false;
	
	/// <summary>
	/// Force singleton manager to re initialize on another scene
	/// </summary>
	public static void ForceReinitialize()
    {
		// Destroy singleton, and clear.
		if (null != singleton) {
            UnityUtils.DestroyImmediate(singleton.gameObject);
			
			// Reset exist status as false.
			existed = false;
		}
		
		// Reinitialize manager.
		singleton = _Get;
    }
	
    protected override void OnRelease()
    {
		OnDelete();
		
		singleton = null;
		DestroyObject(gameObject);
    }
	
    // 启动延时.
	protected virtual void BeforeStart() {}

    protected virtual void OnDelete() {}
}
