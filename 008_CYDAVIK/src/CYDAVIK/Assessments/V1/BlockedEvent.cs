/*
 * Raises OnComplete when a set of ILoadingProcess blockers becomes empty. Each blocker is stored
 * at most once, and removing an unknown blocker does nothing. Removing the last blocker raises
 * OnComplete. Begin raises OnBegin, then raises OnComplete at once if nothing is blocking.
 * OnComplete can therefore fire at Begin and again later, if blockers are added and removed
 * afterward.
 */
using System.Collections.Generic;
using System;

namespace CYDAVIK.Assessments.V1
{
    public class BlockedEvent
    {
        public event Action OnComplete;
        public event Action OnBegin;

        List<ILoadingProcess> _whatAmIWaitingFor = new List<ILoadingProcess>();

        public void AddBlocker(ILoadingProcess blocker)
        {
            if(_whatAmIWaitingFor.Contains(blocker) == false)
            {
                _whatAmIWaitingFor.Add(blocker);
            }            
        }

        public void RemoveBlocker(ILoadingProcess blocker)
        {
            if(_whatAmIWaitingFor.Contains(blocker))
            {
                _whatAmIWaitingFor.Remove(blocker);

                if(_whatAmIWaitingFor.Count == 0 && OnComplete != null)
                {
                    OnComplete();
                }
            }
        }

        public void Begin()
        {
            if(OnBegin != null)
            {
                OnBegin();
            }

            if(_whatAmIWaitingFor.Count == 0 && OnComplete != null)
            {
                OnComplete();
            }
        }
    }
}
