/*
 * Hit reaction. On entry, world bosses go straight back to targeting their attacker; other actors
 * stop navigating, reset their skills, play a knockback or blow animation and gain an impulse
 * directed away from the attacker. Each tick moves the agent by that impulse and damps it. The
 * state exits once the animation has ended and the impulse has nearly vanished.
 */
using UnityEngine;

using Game.Context;

public class AIState_Damage : AIState
{
    // State data
    private AnimationState  damageAnimation;
    /// <summary>
    /// Knockback velocity added by AddImpact and damped every tick. Enter does not reset it, so a
    /// remainder from an earlier hit adds to the new one.
    /// </summary>
    private Vector3 impact = Vector3.zero;
    
	protected override void Enter()
	{
        if (actor.IsWorldBoss())
        {
            actor.GotoTargetState(actor._Attacker);
        }
        else
        {
            // Set true due to dropping usually.
            actor._NavMeshAgent.updatePosition = true;

            // Make sure can enter next time
            actor.StopNavMesh(false);

            actor._SkillComponent.Reset();

            if (actor.IsMovable())
            {
                // play hit animation
                if (actor._SkillResult.hitData.Skill_Knockback > 0)
                {
                    // Any positive knockback value selects KBack; otherwise Blow is used.
                    damageAnimation = actor._AnimComponent.GetAnimationState("KBack");
                }
                else
                {
                    damageAnimation = actor._AnimComponent.GetAnimationState("Blow");
                }

                // In some case, we may not have the hit animation.
                if (null != damageAnimation) 
                {
                    actor._AnimComponent.PlayForce(damageAnimation.name);
                }

                AddImpact();
            }
        }
	}

    private void AddImpact()
    {
        if (null != actor._Attacker)
        {
            Vector3 dir = actor.GetPosition() - actor._Attacker.GetPosition();
            // The impulse points away from the attacker, scaled by knockback over rigidbody mass:
            // knockback 10 on mass 2 adds 5 units per second.
            impact += dir.normalized * actor._SkillResult.hitData.Skill_Knockback / actor._RigidBody.mass;
        }
    }

    private bool IsDamagePlaying()
    {
        if (!actor.IsMovable()) return true;
        if (null != damageAnimation && actor._AnimComponent.IsPlaying(damageAnimation.name))
        {
            return true;
        }
        return false;
    }

    private void ImpactTick()
    {
        // Move the actor if has impact.
        if (impact.magnitude > 0.2F && !actor.IsDead() && null != actor._NavMeshAgent && actor._NavMeshAgent.enabled)
        {
            // Below magnitude 0.2 the agent no longer moves but damping continues. Each tick keeps
            // 1 - 5*deltaTime of the impulse, which is about 92% at 60 fps.
            actor._NavMeshAgent.updatePosition = true;
            actor._NavMeshAgent.Move(impact * Time.deltaTime);
        }
        
        // Damping
        impact = Vector3.Lerp(impact, Vector3.zero, 5 * Time.deltaTime);
     
		// End hit state when end hit animation.
		if (actor.IsMovable() && !IsDamagePlaying() && impact.magnitude <= 0.1F)
        {
 			// Retaliates against the attacker when no target is held; otherwise it returns to the
 			// actor's target state.
 			if (null == actor._Target && null != actor._Attacker)
			{
				actor.GotoTargetState(actor._Attacker);
			}
			else actor.ChangeState(actor._TARGET_AI_STATE);
        }
    }
    
    protected override void OnUpdate()
    {
        // Same split as the control state: Update outside PVP, FixedUpdate in PVP.
        if (CoreContext._Get._GameMode != GAME_MODE.PVP) ImpactTick();
    }

    protected override void OnFixedUpdate()
    {
        if (CoreContext._Get._GameMode == GAME_MODE.PVP) ImpactTick();
    }
}
