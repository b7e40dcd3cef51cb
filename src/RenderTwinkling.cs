/*
 * Briefly brightens a renderer by raising its material's "_Addition" float from the value read at
 * Start up to maxAddValue, then lowering it back, at 10 units per second each way. Calling
 * Twinkling while a pulse runs stops it, restores the original value and starts again. isTwinkling
 * is true while a pulse runs.
 */
using UnityEngine;
using System.Collections;

public class RenderTwinkling : MonoBehaviour
{
    Renderer cachedRenderer;
	
	public float maxAddValue = 0.5f;
    
    public bool isTwinkling = false;
    
    float originalAddValue;
    float currentAddValue;
    
    void Start()
    {
        cachedRenderer = GetComponent<Renderer>();
        
        if (null == cachedRenderer)
        {
            Debug.LogError("Can NOT find Renderer component on GameObject:" + name);
            Destroy(this);
        }
        else
        {
            // The base value is read only once; every pulse rises from it and returns to it.
            originalAddValue = cachedRenderer.material.GetFloat("_Addition");
        }
    }
	
	private IEnumerator DoTwinkling()
	{
		currentAddValue = originalAddValue;
		
		// With an original value of 0 and a max of 0.5, the rise takes about 0.05 s and the fall
		// another 0.05 s; Clamp keeps the written value in range when the last step overshoots.
		while(currentAddValue < maxAddValue) {
			var val = Mathf.Clamp(
				currentAddValue += Time.deltaTime * 10f,
				originalAddValue,
				maxAddValue
			);
			
			cachedRenderer.material.SetFloat("_Addition", val);
			
			yield return null;
		}
		
		while(currentAddValue > originalAddValue) {
			var val = Mathf.Clamp(
				currentAddValue -= Time.deltaTime * 10f,
				originalAddValue,
				maxAddValue
			);
			
			cachedRenderer.material.SetFloat("_Addition", val);
			
			yield return null;
		}

        isTwinkling = false;
	}
    
    public void Twinkling()
    {
        // If renderer or material is destroyed/null, just pop.
        if (null == cachedRenderer || null == cachedRenderer.material) {
			return;
		}

		// Only render active solider.
		if (!gameObject.activeSelf) {
			return;
		}
		
        // Already twinkling, restore them.
        if (isTwinkling) {
			// StopAllCoroutines ends every coroutine on this component, not just the pulse.
			StopAllCoroutines();

			// Play END.	
			if (null != cachedRenderer.material) {
				cachedRenderer.material.SetFloat("_Addition", originalAddValue);
			}
        }

        if (gameObject.activeSelf) {	
	        isTwinkling = true;
	        StartCoroutine("DoTwinkling");
		}
    }
}
