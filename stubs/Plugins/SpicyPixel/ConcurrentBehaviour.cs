// Stand-in for SpicyPixel ConcurrencyKit's ConcurrentBehaviour: its taskFactory runs work, handed over from any thread, on the main thread in the frame loop.
using System.Threading.Tasks;
using SpicyPixel.Threading.Tasks;
using UnityEngine;

namespace SpicyPixel.Threading {
	public abstract class ConcurrentBehaviour : MonoBehaviour {
		readonly TaskFactory factory;

		public TaskFactory taskFactory { get { return factory; } }

		protected ConcurrentBehaviour() {
			factory = new TaskFactory(new MainThreadScheduler(this));
		}

		protected virtual void Awake() {
		}
	}
}

namespace SpicyPixel.Threading.Unity {
	// The kit's Unity namespace; the files only import it.
	public static class UnityNamespace {
	}
}
