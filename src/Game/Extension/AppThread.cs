/*
 * Runs registered callbacks over and over on one background thread, which the singleton's
 * constructor starts. AddTask appends a callback and its parameter while holding a lock on _Get.
 * The worker loop takes the same lock, calls each callback from the end of the list, drops those
 * that return false, and then sleeps for sleepMilliseconds. OnDelete aborts the thread, waits
 * until it has stopped, and only then releases and discards the list.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

namespace Game.Extension
{
    /// <summary>
    /// Controll to do the task base on thread.
    /// </summary>
    internal sealed class AppThread : TSingleton<AppThread>
    {
		/// <summary>
		/// Sleep seconds for around.
		/// </summary>
		public static int sleepMilliseconds = 0;
		
        /// <summary>
        /// taskList is assigned before the thread starts, so the loop never reads a null list.
        /// </summary>
        private AppThread()
        {
            taskList = new List<ThreadTask>();

            ThreadStart cb = new ThreadStart(ThreadExecute);
            taskThread = new Thread(cb);
            taskThread.Start();
        }

        private List<ThreadTask> taskList;
        private Thread taskThread;

        /// <summary>
        /// 添加任务线程.
        /// </summary>
        /// <param name="callback">Callback.</param>
        /// <param name="param">Parameter.</param>
        public void AddTask(Func<object, bool> callback, object param)
        {
            // Outside play mode the task is dropped with an error and nothing is queued.
            if (!Application.isPlaying) {
                Debug.LogError("<Error> Multi thread should working in runtime.");
                return;
            }

            ThreadTask task = new ThreadTask();
            task.threadCallback = callback;
            task.param = param;

            // The worker holds this lock while calling callbacks, so the list is never changed in
            // the middle of that iteration.
            lock (_Get) {
                taskList.Add(task);
            }
        }
		
		/// <summary>
		/// Removes the task thread.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void RemoveTask(Func<object, bool> callback)
		{
            lock (_Get) {
                // Only the first matching entry is removed, so a callback that was added twice
                // stays in the list once.
                for (int i=0; i<taskList.Count; i++) {
                    if (taskList[i].threadCallback == callback) {
                        taskList.RemoveAt(i);
                        break;
                    }
                }
			}
		}

        private void ThreadExecute()
        {
            while (true) {
                // Count is read here without the lock as a cheap check; the loop under the lock
                // reads it again.
                if (taskList.Count > 0) {
                    lock (_Get) {
                        var i = taskList.Count;

                        // Walking from the end lets RemoveAt(i) drop an entry without shifting the
                        // ones still to be visited; with three tasks the indices 2, 1 and 0 are
                        // visited in that order.
                        while (i-- > 0) {
                            ThreadTask task = taskList[i];

                            // 回调返回false则从列表中移除.否则等待下次的循环.
                            if (!task.threadCallback(task.param)) {
                                taskList.RemoveAt(i);
                            }
                        }
                    }
                }

                // With the default of 0, Sleep gives up only the rest of the time slice, so the
                // loop keeps polling almost constantly.
                Thread.Sleep(sleepMilliseconds);
            }
        }
        
        private void ClearList()
        {
			for (int i=0; i<taskList.Count; i++) {
				taskList[i].Release();
			}
			
            taskList.Clear();
            taskList = null;
        }
        
        protected override void OnDelete()
        {
            if (null != taskThread) {
                // The loop never returns by itself, so Abort ends it; polling IsAlive makes sure
                // the thread has really stopped before the list is cleared.
                taskThread.Abort();
                while (taskThread.IsAlive) {
                    Thread.Sleep(1);
                }
                taskThread = null;
            }
            
            ClearList();
        }
    }
}
