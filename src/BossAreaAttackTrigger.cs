/*
 * Runs one rectangular area attack on the XZ plane. Init stores the bounds and hides the warning
 * marker. Play stores the attacker, target, hit data and attack effect, then schedules three
 * delayed calls: ShowAreaWarning after the warning delay, DoAreaAttack after the warning delay
 * plus the attack delay, and DoComplete after lifeTime, which is counted from Play itself.
 * ShowAreaWarning shows the marker and starts a coroutine that hides it again after warningTime.
 * DoAreaAttack hides the marker, turns on the particles and hits the target only if it stands
 * inside the bounds. DoComplete cancels whatever is still pending and clears isPlaying, so the
 * trigger can be reused.
 */
using Game.Data;
using Game.Extension;
using Game.Extension.Utils;
using System.Collections;
using UnityEngine;

/// <summary>
/// Boss 区域攻击判定
/// </summary>
public class BossAreaAttackTrigger : ObjectInstance
{
    /// <summary>
    /// Play sets this to TWINKING when the attack delay after the warning is positive, and to
    /// STATIC otherwise.
    /// </summary>
    public enum WARNING_SHOW_TYPE
    {
        STATIC = 1,			//静止显示
        TWINKING = 2,		//闪动显示
    }

    //区域编号
    public int index;
    //区域
    public float xMin;
    /// <summary>
    /// These bounds are in world units on the XZ plane. IsInArea counts both edges as inside and
    /// expects each minimum to be no larger than its maximum.
    /// </summary>
    public float zMin;
    public float xMax;
    public float zMax;
    //警告标识（类似地面贴图显示）
    public GameObject warningArea;
    //警告时间
    public float warningTime = 2;
    //攻击特效
    public ParticleInstance attackEfx;
    //攻击发起者
    public Actor attacker;
    //攻击目标
    public Actor attackTarget;
    //命中数据
    HitData hitData;
    //警示显示类型
    public WARNING_SHOW_TYPE showType;
    //区域是否在使用中
    public bool isPlaying = false;

    //返回区域的中心
    public Vector2 _Center
    {
        get
        {
            // This is the midpoint of the bounds. For example, x from 2 to 6 and z from 0 to 4
            // give (4, 2). The Vector2's y component carries the Z coordinate.
            return new Vector2(xMin + xMax, zMin + zMax) * 0.5f;
        }
    }

    /// <summary>
    /// 区域攻击触发器初始化
    /// </summary>
    /// <param name="uWarningObject">区域警告的子节点</param>
    /// <param name="index">区域编号</param>
    /// <param name="xMin">区域边界值X最小</param>
    /// <param name="zMin">区域边界值Z最小</param>
    /// <param name="xMax">区域边界值X最大</param>
    /// <param name="zMax">区域边界值Z最大</param>
    public void Init(GameObject uWarningObject, int index, float xMin, float zMin, float xMax, float zMax)
    {
        this.warningArea = uWarningObject;
        this.index = index;

        this.xMin = xMin;
        this.zMin = zMin;
        this.xMax = xMax;
        this.zMax = zMax;

        // The trigger starts idle with the marker hidden, so nothing is visible until Play
        // schedules the warning.
        this.isPlaying = false;

        if (warningArea != null) warningArea.SetActive(false);
    }

    public void Play(ParticleInstance uAttackEfx, Actor uAttacker, Actor uAttackTarget, HitData hitData, float lifeTime, float warningDelayTime, float attackDelayTime)
    {
        //延迟时间不能为负
        warningDelayTime = Mathf.Abs(warningDelayTime);
        // Mathf.Abs flips a negative delay instead of clamping it, so -1.5 becomes 1.5 rather than
        // 0.
        attackDelayTime = Mathf.Abs(attackDelayTime);

        //攻击特效
        attackEfx = uAttackEfx;
        if (attackEfx != null)
        {
            // The effect is parented under this trigger and placed at its position. Its particles
            // stay off until DoAreaAttack turns them on.
            attackEfx._CachedTransform.parent = this._CachedTransform;
            attackEfx.SetPosition(GetPosition());
            attackEfx.ActiveParticleSystems(false);
        }

        //攻击发起者
        attacker = uAttacker;
        //攻击目标
        attackTarget = uAttackTarget;

        //命中数据
        this.hitData = hitData;

        //判断警示显示类型
        showType = (attackDelayTime > 0) ? WARNING_SHOW_TYPE.TWINKING : WARNING_SHOW_TYPE.STATIC;

        //区域警告显示延迟执行
        UnityUtils.Invoke(this, "ShowAreaWarning", warningDelayTime, 0f);
        //区域攻击触发执行
        UnityUtils.Invoke(this, "DoAreaAttack", attackDelayTime + warningDelayTime, 0f);
        //区域攻击触发结束执行
        UnityUtils.Invoke(this, "DoComplete", lifeTime, 0f);

        // isPlaying is set only after all three calls are scheduled. With a warning delay of 1 and
        // an attack delay of 0.5, the hit lands 1.5 s after Play.
        isPlaying = true;
    }

    public bool IsInArea(ObjectInstance target)
    {
        // A null or inactive target never counts as inside, so a disabled object cannot be hit.
        if (null == target || !target._CachedGameObject.activeSelf)
            return false;

        var position = target.GetPosition();

        // The test uses only X and Z and is inclusive at every edge. Height is ignored, so a
        // target above the rectangle still counts.
        return (position.x <= xMax && position.x >= xMin && position.z <= zMax && position.z >= zMin);
    }

    //区域警告显示
    public void ShowAreaWarning()
    {
        GeneralUtils.Assert(null != warningArea, "Boss area warning is null.");
        warningArea.SetActive(true);

        switch (showType)
        {
            case WARNING_SHOW_TYPE.TWINKING:
                break;
            case WARNING_SHOW_TYPE.STATIC:
                break;
        }

        // The coroutine is started by name so that DoComplete can stop it by the same name. It
        // hides the marker after warningTime even if the attack has not fired yet.
        StartCoroutine("AreaTriggerCount");
    }

    //进行区域攻击判定
    void DoAreaAttack()
    {
        //取消区域警告标识
        warningArea.SetActive(false);

        if (attackEfx != null)
        {
            attackEfx.ActiveParticleSystems(true);
        }

        // Only the single stored attackTarget is tested, once, at the moment the attack fires.
        DoHit();
    }

    void DoHit()
    {
        if (attackTarget != null && IsInArea(attackTarget))
        {
            SkillResult result = new SkillResult();
            result.isCritical = false;
            result.hitData = hitData;
            // The damage depends on the current boss round. The explicit cast throws if the level
            // controller is not a BossController.
            int round = ((BossController)LevelManager._Controller).bossRound;
            var hp = HashParameters.Build("CMD", OBJECT_COMMAND.CMD_GET_GIMMICK_HIT, "Result", result, "Value", Formula.GetGimmickDamage(round));
            attackTarget.DoCommand(ref hp);
        }
    }

    //执行结束后自动执行清理
    void DoComplete()
    {
        // Any pending MonoBehaviour invokes and the hide coroutine are stopped before the marker
        // is hidden and the area is freed for another Play.
        base.CancelInvoke();
        base.StopCoroutine("AreaTriggerCount");
        warningArea.SetActive(false);
        isPlaying = false;
    }

    IEnumerator AreaTriggerCount()
    {
        yield return new WaitForSeconds(warningTime);
        warningArea.SetActive(false);
    }

    // 绘制调试场景
    void OnDrawGizmos()
    {
        // In the editor the gizmo is cyan while the controlled player is inside and yellow
        // otherwise. The box height is taken from this trigger's Y position.
        var clr = IsInArea(LevelManager._Controller.GetControlledPlayer()) ? Color.cyan : Color.yellow;
        Gizmos.color = clr;
        Gizmos.DrawWireCube(GetPosition(), new Vector3(xMax - xMin, GetPosition().y, zMax - zMin));
    }
}
