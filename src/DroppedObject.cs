/*
 * Animates a dropped pickup. On start it gets a random facing and a repeating spin. Every update
 * it slides horizontally from startPosition toward destination while a bounce curve supplies its
 * height. The first landing marks the drop as EDIBLE, and the EATEN state changes the spin rate
 * and stops the positional motion.
 */
using UnityEngine;
using Game.Context;
using Game.Data;
using System.Collections;

public class DroppedObject : ObjectInstance
{
    private enum DROPPED_STATE
    {
        INEDIBLE,
        EDIBLE,
        EATEN,
    }

    private int count;
    private DROPPED_STATE state;
    private float rotY;
    private Vector3 startPosition;
    private Vector3 destination;
    private float delta;
    private float time;
    private float v0;

    /// <summary>
    /// Spin callbacks repeat every 0.01 s and are cancelled in OnRelease.
    /// </summary>
    protected override void  OnStart()
    {
        _CachedTransform.Rotate(Vector3.up, Random.Range(0f, 360f));
        state = DROPPED_STATE.INEDIBLE;
        InvokeRepeating("UpdateRotation", 0f, 0.01f);
    }

    protected override void  OnUpdate()
    {
        UpdatePosition();
    }

    protected override void  OnRelease()
    {
        CancelInvoke("UpdateRotation");
    }

    /// <summary>
    /// Once the drop is EATEN, its position no longer changes.
    /// </summary>
    void UpdatePosition()
    {
        if (state != DROPPED_STATE.EATEN)
        {
            delta += Time.deltaTime;
            // delta counts seconds, and Lerp clamps it to 1, so the horizontal slide reaches
            // destination after one second and then stays there.
            var pos = Vector3.Lerp(startPosition, destination, delta);
            _CachedTransform.position = new Vector3(pos.x, GetY(), pos.z);
        }
    }

    //旋转
    void UpdateRotation()
    {
        // rotY accumulates, and each call rotates by the accumulated amount, so the spin keeps
        // speeding up. The growth rate doubles once the drop is EATEN.
        if (state != DROPPED_STATE.EATEN)
        {
            rotY += Time.smoothDeltaTime * 0.0005f;
        }
        else
        {
            rotY += Time.smoothDeltaTime * 0.001f;
        }
        _CachedTransform.Rotate(Vector3.up, rotY);
    }

    //自由落体
    float GetY()
    {
        time += Time.deltaTime;
        // y = v0·t − 6.3·t² is a parabola. With v0 = 7, it lands at t ≈ 1.11 s after a peak of
        // 7²/25.2 ≈ 1.94. Each landing resets t and scales v0 by 0.7, so the next peak is about
        // 0.95.
        var y = v0 * time - 6.3f * time * time;
        if (y < 0)
        {
            v0 = v0 * 0.7f;
            y = 0f;
            time = 0f;
            // The state becomes EDIBLE at every landing, not only the first one, and Blink is
            // started each time.
            state = DROPPED_STATE.EDIBLE;

            StartCoroutine("Blink");
        }
        return y + startPosition.y;
    }

    void SetCount(int count)
    {
        this.count = count;
    }

    void SetStartPosition(Vector3 position)
    {
        this.startPosition = position;
    }

    void SetDestination(Vector3 destination)
    {
        this.destination = destination;
    }
    void OnTriggerEnter(Collider collider)
    {

    }
    void OnTriggerStay(Collider collider)
    {
        OnTriggerEnter(collider);
    }

    void AddRandomBuff()
    {
    }

    void Eat()
    {
        state = DROPPED_STATE.EATEN;
        if (count > 0)
        {
        }
        else
        {
            AddRandomBuff();
        }
    }

    IEnumerator Blink()
    {
        yield break;
    }
}
