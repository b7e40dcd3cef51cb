/*
 * Runs timed callbacks from two lists, one advanced by real elapsed time and one by Unity's scaled
 * frame delta. Events are queued through the static register methods. Each update adds the frame's
 * time to every pending event and fires its callback once its accumulated time reaches its total.
 * It then either resets the event or, when its loop count is zero, destroys and drops it. Both
 * lists are static and are only created in BeforeStart, so registering needs that to have run
 * first.
 */
using System.Collections.Generic;
using Game.Extension.Time;
using Game.Extension.Utils;
using UnityEngine;

public sealed class TimeEventController : GlobalMonoSingleton<TimeEventController>
{
    public TimeEventController() {  }
	static LinkedList<TimeEvent> realEvts = null;
	static LinkedList<TimeEvent> gameEvts;
	float lastTime;

	protected override void BeforeStart()
	{
		realEvts = new LinkedList<TimeEvent>();
        gameEvts = new LinkedList<TimeEvent>();
    }

	protected override void OnStart()
	{
		lastTime = UnityEngine.Time.realtimeSinceStartup;
	}

	protected override void OnUpdate ()
	{
		// realtimeSinceStartup ignores time scale, so real events keep advancing while the game is
		// paused; for example, 10.5 minus 10.0 gives 0.5 seconds.
		float delta = UnityEngine.Time.realtimeSinceStartup - lastTime;
		lastTime = UnityEngine.Time.realtimeSinceStartup;
		//deal events
		CheckEvents(realEvts, delta);
		// Game events use Time.deltaTime, which follows Time.timeScale.
		CheckEvents(gameEvts, UnityEngine.Time.deltaTime);
    }

	/// <summary>
	/// add a event
	/// </summary>
	/// <param name="evt"></param>
    public static void RegisterTimeEvent(TimeEvent evt, bool real = true)
    {
        if (evt == null)
            return;
        if (real)
            realEvts.AddLast(evt);
        else
            gameEvts.AddLast(evt);
    }

	/// <summary>
	/// remove a event
	/// </summary>
	/// <param name="evt"></param>
	public static void UnregisterTimeEvent(TimeEvent evt, bool real = true)
    {
        // Returns quietly when no singleton exists.
        if (evt == null || null == singleton)
            return;

        if (real)
            singleton.RemoveNode(realEvts, realEvts.Find(evt));
        else
            singleton.RemoveNode(gameEvts, gameEvts.Find(evt));
    }

    void RemoveNode(LinkedList<TimeEvent> list, LinkedListNode<TimeEvent> node)
    {
        if (null != node)
        {
            // A node already detached from its list is left alone.
            if (null == node.List)
                return;
            LinkedListNode<TimeEvent> removeNode = node;
            node = node.Next;
            list.Remove(removeNode);
        }
    }

    void CheckEvents(LinkedList<TimeEvent> list, float delta)
	{
		LinkedListNode<TimeEvent> cachedEvt = list.First;
		while(cachedEvt != null)
		{
            if (cachedEvt.Value == null || cachedEvt.Value.callback == null)
            {
                RemoveNode(list, cachedEvt);
            }
            else if (cachedEvt.Value.total <= cachedEvt.Value.now)
			{
				GeneralUtils.Invoke(cachedEvt.Value.callback, cachedEvt.Value.parameter);

                // A loop count of zero ends the event; any other value keeps it in the list after
                // Reset.
                if (cachedEvt.Value.loopCount == 0)
                {
                    //destroy
                    TimeEvent cachedValue = cachedEvt.Value;
                    GeneralUtils.Destroy(ref cachedValue);

                    //remove event from waiting list
                    LinkedListNode<TimeEvent> nextEvt = cachedEvt.Next;
                    RemoveNode(list, cachedEvt);
                    // A removed node no longer links to the next one, so the scan continues
                    // from the node saved before removal.
                    cachedEvt = nextEvt;
                    continue;
                }
                else
                {
                    cachedEvt.Value.Reset();
                }
			}
			else
			{
				// Time is added only on passes where the event does not fire, so with total 2 and
				// 0.5 per frame, now reaches 2 on the fourth frame and the callback runs on the
				// fifth.
				cachedEvt.Value.now += delta;
				// overage holds the time still left before firing.
				cachedEvt.Value.overage = cachedEvt.Value.total - cachedEvt.Value.now;
			}
			cachedEvt = cachedEvt.Next;
		}
    }
}
