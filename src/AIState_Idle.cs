/*
 * Keeps the actor standing with Idle looping until level control is enabled. Outside PVP, players
 * then move to CONTROL, world bosses to ATTACK after adding their start cooldown, and all others
 * to PATROL; in PVP every actor moves to CONTROL.
 */
using UnityEngine;

using Game.Context;

public class AIState_Idle : AIState 
{
	protected override void Enter()
	{
        actor.EnableNavMeshUpdate(false);
        actor.StopNavMesh(withMoveOffset: false);

        AnimationState idle = actor._AnimComponent.GetAnimationState("Idle");
        // Looping is forced here so Idle keeps playing for however long the wait lasts.
        if (null != idle) idle.wrapMode = WrapMode.Loop; 
        actor._AnimComponent.Play("Idle");
    }

    protected override void OnUpdate()
    {
        if (LevelManager._IsLevelControlEnable)
        {
            if (CoreContext._Get._GameMode != GAME_MODE.PVP)
            {
                if (actor.IsPlayer())
                {
                    actor.ChangeState(AI_STATE_ID.CONTROL);
                }
                else if (actor.IsWorldBoss())
                {
                    Boss boss = actor as Boss;
                    boss.AddStartCD();
                    boss.ChangeState(AI_STATE_ID.ATTACK);
                }
    			else
    			{
	                actor.ChangeState(AI_STATE_ID.PATROL);
    			}
            }
            else actor.ChangeState(AI_STATE_ID.CONTROL);
        }
    }
}
