/*
 * Waits on a coroutine run by the given MonoBehaviour until a View's command queue is empty and
 * its last command has finished playing. It then sends an ArtActivityStartedSC message through
 * Transmitter.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using System.Collections;

    using UnityEngine;

    using CYDAVIK.Core.Synapse.V1;
    using static CYDAVIK.Core.V1.Extensions;
    using CYDAVIK.Core.V1.Frameworks.MonoMVC;
    internal static class StartActivityWaiter
    {                
        public static void BeginWait(MonoBehaviour holder, View view)
        {
            holder.StartCoroutine(WaitFor(view));
        }    

        private class WaitForViewCommandQueueEmpty : CustomYieldInstruction
        {
            private View m_view;

            public WaitForViewCommandQueueEmpty(View view)
            {
                m_view = view;
            }

            /// <summary>
            /// Unity checks this once per frame, and the coroutine resumes on the first frame it
            /// returns false.
            /// </summary>
            public override bool keepWaiting
            {
                get
                {
                    return !m_view.IsCommandQueueEmptyAndLastCommandFinishPlay();
                }
            }
        }

        private static IEnumerator WaitFor(View view)
        {
            yield return new WaitForViewCommandQueueEmpty(view);

            Transmitter.instance.Send(new ArtActivityStartedSC());
        }
    }
}
