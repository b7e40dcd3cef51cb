/*
 * A circular hazard that damages the controlled player. Init stores the data and round and adds a
 * RadiusTrigger sized from the data's radius. Play spawns a warning effect under this object, runs
 * DoGimmick at once or after delayTime, and schedules DoDestroy after lifeTime. DoGimmick spawns
 * the main effect, then either hits the player if they are inside the radius or calls the
 * DoHitTerrain hook, and shakes the camera. DoDestroy removes both effects and reports completion
 * to the handler passed to Play. Init must run before Play, IsInRange or the gizmo, because each
 * of them reads m_Data or m_RadiusTrigger.
 */
using System;
using UnityEngine;
using Game.Context;
using Game.Data;
using Game.Extension;
using Game.Extension.Asset;
using Game.Extension.Utils;

/// <summary>
/// 机关
/// </summary>
public class Gimmick : ObjectInstance
{
    //数据
    private GimmickData m_Data;
    //层数
    private int m_Round = 0;
    //警告特效
    private ParticleInstance m_WarningEfx;
    //机关特效
    private ParticleInstance m_GimmickEfx;
    //区域触发
    private RadiusTrigger m_RadiusTrigger;
    // 播放完毕事件
    private Action<Gimmick> m_CompletedHandler;

    /// <summary>
    /// The round is passed to Formula.GetGimmickDamage when the player is hit. It defaults to 0.
    /// </summary>
    public virtual void Init(GimmickData data, int round = 0)
    {
        m_Data = data;
        m_Round = round;

        //区域判定
        m_RadiusTrigger = UnityUtils.AddComponent<RadiusTrigger>(_CachedGameObject, false);
        // The radius is copied once here, so later changes to the data do not resize the trigger.
        m_RadiusTrigger.radius = data.radius;
    }

    public virtual void Play(Action<Gimmick> completedHander)
    {
        // The handler is kept until DoDestroy, which calls it with this gimmick.
        m_CompletedHandler = completedHander;

        //预警特效
        FxData _warningFxData = DataManager._Get.GetFxData(m_Data.warningEfxId);
        // If the warning effect fails to load, m_WarningEfx stays null and DoDestroy skips it.
        if (ObjectManager._Get.CreateObjectInstance<ParticleInstance>(_warningFxData.assetBundleName, _warningFxData.assetName, out m_WarningEfx))
        {
            m_WarningEfx._CachedTransform.parent = this._CachedTransform;
            m_WarningEfx._CachedTransform.localPosition = Vector3.zero;
            m_WarningEfx.Init();
        }

        // A delay of zero or less fires the gimmick immediately, still inside Play.
        if (m_Data.delayTime > 0)
        {
            UnityUtils.Invoke(this, "DoGimmick", m_Data.delayTime, 0f);
        }
        else
        {
            DoGimmick();
        }

        // lifeTime is counted from Play, not from when the gimmick fires. A delay of 1 and a
        // lifeTime of 3 leave 2 seconds after the hit.
        UnityUtils.Invoke(this, "DoDestroy", m_Data.lifeTime, 0f);
    }

    public virtual bool IsInRange(ObjectInstance obj)
    {
        return m_RadiusTrigger.IsInRadius(obj);
    }

    /// <summary>
    /// Hook for subclasses. It is called when the player is outside the radius at fire time.
    /// </summary>
    protected virtual void DoHitTerrain()
    {

    }

    protected virtual void DoGimmick()
    {
        FxData fxData = DataManager._Get.GetFxData(m_Data.gimmickEfxId);
        // Damage and camera shake happen only inside this branch. If the main effect fails to
        // load, nothing is applied.
        if (ObjectManager._Get.CreateObjectInstance<ParticleInstance>(fxData.assetBundleName, fxData.assetName, out m_GimmickEfx))
        {
            m_GimmickEfx._CachedTransform.parent = this._CachedTransform;
            m_GimmickEfx._CachedTransform.localPosition = Vector3.zero;
            m_GimmickEfx.Init();

            Actor player = LevelManager._Controller.GetControlledPlayer();

            // The player is checked once, at fire time. Entering the radius later has no effect,
            // and a null player counts as outside.
            if (m_RadiusTrigger.IsInRadius(player))
            {
                SkillResult skillResult = new SkillResult();
                skillResult.isCritical = false;
                skillResult.hitData = DataManager._Get.GetHitData(m_Data.hitData);

                var hp = HashParameters.Build("CMD", OBJECT_COMMAND.CMD_GET_GIMMICK_HIT, "Result", skillResult, "Value", Formula.GetGimmickDamage(m_Round));

                player.DoCommand(ref hp);
            }
            else
            {
                DoHitTerrain();
            }

            // 摄像机抖动
            GlobalMonoSingleton<CameraManager>._Get.ShakeCamera();
        }
    }

    protected virtual void DoDestroy()
    {
        if (null != m_WarningEfx)
        {
            // Both effects are destroyed immediately rather than at the end of the frame.
            UnityUtils.DestroyImmediate(m_WarningEfx._CachedGameObject);
        }

        if (null != m_GimmickEfx)
        {
            UnityUtils.DestroyImmediate(m_GimmickEfx._CachedGameObject);
        }

        GeneralUtils.Invoke<Gimmick>(ref m_CompletedHandler, this, true);
    }

    //绘制调试场景
    void OnDrawGizmos()
    {
        // In the editor the gizmo is red while the controlled player is inside the radius and
        // green otherwise.
        var _clr = IsInRange(LevelManager._Controller.GetControlledPlayer()) ? Color.red : Color.green;
        Gizmos.color = _clr;
        Gizmos.DrawWireSphere(GetPosition(), m_RadiusTrigger.radius);
    }
}
