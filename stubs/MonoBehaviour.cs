// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. The Runtime calls their
// Awake/OnEnable/Start/Update/OnDisable/OnDestroy (found by name) and runs their coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
        internal bool onEnableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Runtime.StartCoroutine(this, routine);
        }
    }
}
