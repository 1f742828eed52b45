/*
 * Lets code outside Unity components start coroutines by hosting them on a behaviour attached to
 * the injected context view.
 */
using UnityEngine;
using System.Collections;
using strange.extensions.context.api;

namespace TabTale
{
    public class RoutineRunnerBehaviour : MonoBehaviour
    {
    }

    public class RoutineRunner : IRoutineRunner
    {
        private RoutineRunnerBehaviour mb;

        public RoutineRunner(){}

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView
        {
            get;
            set;
        }

        [PostConstruct]
        public void PostConstruct()
        {
            // Must run after contextView is injected, because StartCoroutine depends on this
            // component existing.
            mb = contextView.AddComponent<RoutineRunnerBehaviour>();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return mb.StartCoroutine(routine);
        }
    }
}
