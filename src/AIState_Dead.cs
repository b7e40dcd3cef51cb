using System.Collections;
using UnityEngine;

using Game.Context;
using Game.Extension.Utils;

public class AIState_Dead : AIState
{
	/// <summary>
	/// Collider and NavMesh are turned off so the corpse can neither be hit nor pushed.
	/// </summary>
	protected override void Enter()
	{
        // Remove buff
        actor._BuffComponent.ClearBuff();

        // Make sure not moving
        actor._Collider.enabled = false;
        actor.EnableNavMeshUpdate(false);
        actor.StopNavMesh(withMoveOffset: false);
        actor.EnableNavMeshComponent(false);

        // Stop and play dead animation.
        actor._AnimComponent.Stop();
        actor._AnimComponent.Play("Dead");

        // Play dead sound
        if (!actor.IsPlayer() && !actor.IsBoss())
        {
            actor._AudioComponent.PlaySfx("Normal_Dead");
        }
    
        StartCoroutine("DeadTick");
    }

    protected override void Exit()
	{
        StopCoroutine("DeadTick");
    }

    /// <summary>
    /// Waits for the Dead clip to end, then fades and destroys non-controlled actors; in Normal
    /// mode bosses stay. PvP bodies are never removed here.
    /// </summary>
    private IEnumerator DeadTick()
    {
        while (actor._AnimComponent.IsPlaying("Dead")) yield return null;
        if (CoreContext._Get._GameMode != GAME_MODE.PVP)
        {
	        // Condition of destroy normal or boss actor(while control end destory the game object.)
	        bool condition1 = CoreContext._Get._GameMode == GAME_MODE.DUNGEON &&
	                    		 !actor.IsBoss() && !actor.IsControlledActor();
	        bool condition2 = CoreContext._Get._GameMode != GAME_MODE.DUNGEON && !actor.IsControlledActor();

	        // Condition flasher(fade and remove) end.
	        bool condition = condition1 || condition2;

	        // Play flasher
	        if (condition && null != actor._SkinRenderer)
	        {
	            Color skinColor = actor._SkinRenderer.material.GetColor("_Color");
	            float alpha = skinColor.a;

	            // Alpha drops by 1 per second, so a fully opaque skin fades out in about one
	            // second.
	            while(alpha > 0)
	            {
	                alpha -= Time.deltaTime;
	                skinColor.a = alpha;
	                
	                actor._SkinRenderer.material.SetColor("_Color", skinColor);
	                yield return null;
	            }
	        }

	        // Check if can omit monster.
	        if (condition)
	        {
	            // Destroy it
	            actor._CachedGameObject.Destroy();
	        }
        }
    }
}
