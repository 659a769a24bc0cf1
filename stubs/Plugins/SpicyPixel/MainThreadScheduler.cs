// Stand-in for SpicyPixel ConcurrencyKit's scheduler and its StartNew(IEnumerator) extension: a coroutine handed over from any thread runs on its behaviour in the frame loop; the Task ends with it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace SpicyPixel.Threading.Tasks {
	public class MainThreadScheduler : TaskScheduler {
		internal readonly MonoBehaviour owner;

		public MainThreadScheduler(MonoBehaviour owner) {
			this.owner = owner;
		}

		protected override void QueueTask(Task task) {
			EngineHost.RunOnMainThread(() => TryExecuteTask(task));
		}

		protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) {
			return false;
		}

		protected override IEnumerable<Task> GetScheduledTasks() {
			return null;
		}
	}

	public static class TaskFactoryExtensions {
		public static Task StartNew(this TaskFactory factory, IEnumerator coroutine) {
			var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
			var owner = ((MainThreadScheduler)factory.Scheduler).owner;
			EngineHost.RunOnMainThread(() => owner.StartCoroutine(Run(coroutine, done)));
			return done.Task;
		}

		static IEnumerator Run(IEnumerator coroutine, TaskCompletionSource<bool> done) {
			while (true) {
				try {
					if (!coroutine.MoveNext()) break;
				} catch (Exception e) {
					Debug.LogException(e);
					done.SetException(e);
					yield break;
				}
				yield return coroutine.Current;
			}
			done.SetResult(true);
		}
	}
}
