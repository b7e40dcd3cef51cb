/*
 * Keeps client states registered by name and runs them as a stack, calling each state's lifecycle
 * hooks in a set order. RegisterState runs Init and caches the state. PushState overlaps the
 * current top and enters the new one, PopState leaves the top and resumes the state below, and
 * ChangeState replaces the top outright. Update ticks every stacked state, not only the top.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Framework
{
	public class ClientStateMachine:Game.Extension.Base
	{
		/// <summary>
		/// Registry of states by name; each state gets Init once, when it is added here.
		/// </summary>
		private Dictionary<string, IClientState> stateCache;
		/// <summary>
		/// The top of the stack is the active state; lower entries have been overlapped.
		/// </summary>
		private Stack<IClientState> stateStack;
		
		public ClientStateMachine()
		{
			stateCache = new Dictionary<string, IClientState>();
			stateStack = new Stack<IClientState>();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="state"></param>
		public void RegisterState(string name, IClientState state)
		{
			// A duplicate name keeps the first registration and only warns; a null state logs an
			// error and is not cached.
			if (stateCache.ContainsKey(name))
			{
				Debug.LogWarning("State:" + name + " is existed in state cache.");
			}
			else if (null == state)
			{
				Debug.LogError("Can NOT resigter null instance." + name);
			}
			else
			{
				state.Init();
				stateCache.Add(name, state);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public IClientState UnRegisterState(string name)
		{
			IClientState result = null;
			// Only the cache entry is removed: UnInit is not called, and a stacked instance stays
			// on the stack. An unknown name returns null.
			if (stateCache.TryGetValue(name, out result))
			{
				stateCache.Remove(name);
			}
			return result;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <param name="state"></param>
		/// <returns></returns>
        public bool GetState(string name, out IClientState state)
		{
			state = null;
			return stateCache.TryGetValue(name, out state);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public IClientState GetTop()
		{
			return stateStack.Count <= 0 ? null : stateStack.Peek();
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		public void PushState(string name)
		{
			IClientState state = null;
			if (GetState(name, out state))
			{
				PushState(state);
			}
			else
			{
				Debug.LogWarning("Can NOT get state:"+name);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="state"></param>
		public void PushState(IClientState state)
		{
			if (null == state)
			{
				return;
			}

			IClientState currentPeeked = null;
			if (stateStack.Count > 0)
			{
				currentPeeked = GetTop();
				// The current top is notified before the new state is pushed.
				currentPeeked.StateOverlap();
			}
			
			stateStack.Push(state);
			try
			{
				//这样的话如果新的状态进入出错就不会使当前 currentPeeked 消失了
				state.StateEnter();
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message + "\n" + e.StackTrace);
				// The failed state is popped, and StateResume is sent to the old top to balance
				// the StateOverlap it already received.
				stateStack.Pop();
				if(currentPeeked != null)
				{
					currentPeeked.StateResume();
				}
			}
		}

        public void PopState()
		{
            IClientState state = GetTop();
            if (null == state)
            {
                Debug.LogWarning("Current state is invalid.");
                return;
            }
            // StateLeave runs while the state is still on top; on an empty stack the method only
            // warns.
            state.StateLeave();
			stateStack.Pop();
			
			// 弹栈之后，返回前一个状态(退回)
			state = GetTop();
			if (null != state)
			{
				state.StateResume();
			}
        }

		/// <summary>
		/// 
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
        public IClientState ChangeState(string name)
		{
            IClientState state;
            if (!stateCache.TryGetValue(name, out state))
                return null;
			
			return ChangeState(state);
        }

		/// <summary>
		/// 
		/// </summary>
		/// <param name="state"></param>
		/// <returns></returns>
        public IClientState ChangeState(IClientState state)
		{
			if (null == state)
			{
				return null;
			}
			IClientState prevState = null;
			
			if (stateStack.Count > 0)
			{
				// The old top is left and popped, not overlapped. The method returns that state,
				// or null when the stack was empty.
				prevState = stateStack.Pop();
				prevState.StateLeave();
			}
			stateStack.Push(state);
			state.StateEnter();
			return prevState;
        }
		
		public void Update()
		{
			// Stack enumeration runs from top to bottom, so the active state updates first and
			// overlapped states still update on every call. Pushing or popping from inside
			// StateUpdate changes the stack during enumeration, which Stack<T> rejects with an
			// InvalidOperationException.
			foreach(IClientState cs in stateStack)
			{
				cs.StateUpdate();
			}
		}
		
		protected override void DisposeUnmanaged()
		{
			Game.Extension.Utils.GeneralUtils.Destroy<Dictionary<string, IClientState>>(ref stateCache);
			Game.Extension.Utils.GeneralUtils.Destroy<Stack<IClientState>>(ref stateStack);
		}
	}
}
