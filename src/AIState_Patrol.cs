/*
 * Wandering state that looks for something to fight before it wanders. In endless and boss modes
 * the controlled player becomes the target; otherwise an active held target or the closest visible
 * living actor is chased. With nothing found, the actor alternates between walking to a random
 * point near where it stands and pausing, and Enter randomises which phase comes first.
 */
using UnityEngine;

using Game.Extension;
using Game.Extension.Utils;
using Game.Data;
using Game.Context;

public sealed class AIState_Patrol : AIState 
{
	/// <summary>
	/// NEXT_POINT walks until arrival or for just over 1 s. THINKING waits just over 2 s, then
	/// picks a new point.
	/// </summary>
	public enum PATROL_STATE {NEXT_POINT = 0, THINKING = 1}
	public PATROL_STATE patrolState = PATROL_STATE.NEXT_POINT;

	private float thinkingTime = 0f;
	private float patrolTime = 0f;

	private Vector3 randomPointInRange = new Vector3();

	protected override void Enter()
	{
        randomPointInRange = GetRandomPosition();
        RandomState();
    }

    private void RandomState()
    {
    	// The integer overload of Random.Range excludes the upper bound, so this yields 0 or 1.
    	patrolState = (PATROL_STATE)Random.Range(0, 2);
	}

    #region Patrol tick
    private Vector3 GetRandomPosition()
    {
    	float range = actor._ActorData._ActorData.patrolRange;

    	// A zero patrol range becomes 0.1 so the random area still has a radius.
    	if (range == 0) range = 0.1f;
    	
    	// Get random point in the sphere..
        return UnityUtils.RandomPositionInArea(actor.GetPosition(), range);
    }

    protected override void OnUpdate()
    {
    	// Do not use patrol in Tutorial Level due to weird thing.
    	if (Constant._TutorialLevelId == LevelManager._CurrentId) return;

		// If in Endless Mode or Boss Level Let Monster Counter Attack Player.
		if (CoreContext._Get._GameMode == GAME_MODE.ENDLESS || 
			CoreContext._Get._GameMode == GAME_MODE.BOSS)
		{
			Actor player = LevelManager._Controller.GetControlledPlayer();
			if (null != player && !player.IsDead() && null == actor._Target) 
				actor.GotoTargetState(player);
		}

		// An active held target takes priority over patrolling: the actor turns toward it and
		// switches to targeting.
		if (null != actor._Target && actor._Target._CachedGameObject.activeSelf)
        {
            actor.RotateToTarget(actor._Target._CachedGameObject);
            actor.GotoTargetState(actor._Target);
        }
        else
        {
            // Search target
            Actor closest = actor.GetClosestActorWithinSight();
            if (null != closest && !closest.IsDead())
            {
                actor.GotoTargetState(closest);
                actor.RotateToTarget(closest._CachedGameObject);
            }
            else
            {
                switch (patrolState)
                {
                case PATROL_STATE.NEXT_POINT:
                    // Walks are cut off after just over 1 s, about 61 frames at 60 fps, even when
                    // the point is not reached.
                    if (actor.IsDestinationReached() || patrolTime > 1f)
                    {
                        Stand();
                        
                        thinkingTime = 0;
                        patrolTime = 0;

                        patrolState = PATROL_STATE.THINKING;
                    }
                    else
                    {
                        patrolTime = patrolTime + Time.deltaTime;
                    }
                    break;

                case PATROL_STATE.THINKING:
                    thinkingTime = thinkingTime + Time.deltaTime;
                    if (thinkingTime > 2f)
                    {
                        thinkingTime = 0;
                        patrolTime = 0;

                        randomPointInRange = GetRandomPosition();
                        // Each new point is centred on the actor's current position, so repeated
                        // patrols can drift away from where it started.
                        MoveTo(randomPointInRange);

                        patrolState = PATROL_STATE.NEXT_POINT;                        
                    }
                    break;
                }
            }
        }
	}
    #endregion

    // Draw visible distance
    private void OnDrawGizmos()
    {
        // Editor sphere at sight distance with 20% alpha, red while a target is held and green
        // otherwise.
        Color color = (null != actor._Target)? Color.red : Color.green;
        color.a = 0.2f;
        Gizmos.color = color;
        Gizmos.DrawSphere(actor.GetPosition(), actor._ActorData._ActorData.sightDistance);
    }

    private void Stand()
    {
        actor.StopNavMesh(withMoveOffset: false);
        actor.EnableNavMeshUpdate(false);
        actor._AnimComponent.Play("Idle");
    }

    private void MoveTo(Vector3 pos)
    {
        actor.EnableNavMeshUpdate(true);
        actor._AnimComponent.Play("Walk");
        // Patrol walking uses the data's RoleMoveSpeed, not the property move speed used in the
        // control state.
        actor._NavMeshAgent.speed = actor._ActorData._ActorData.RoleMoveSpeed;
        actor.SetDestination(pos);

        actor.ResumeNavMesh();
    }
}
