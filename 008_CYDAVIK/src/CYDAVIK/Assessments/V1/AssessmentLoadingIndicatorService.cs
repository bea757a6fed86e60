/*
 * Keeps a list of the ILoadingProcess objects that are loading, and drives a shared loading
 * indicator and an input blocker from that list. AddLoadingProcess turns the blocker on at once.
 * AddLoadingProcess and RemoveLoadingProcess each schedule CheckShowIndicator 0.2 seconds later
 * through Timing.CallDelayed. While the list is non-empty, that check shows the indicator and
 * frees unused assets. Once the list is empty, it hides the indicator, dispatches
 * LoadingCompleteCommand if the indicator had been shown, and switches the blocker off.
 */
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.UI.V1;
using System;
using CYDAVIK.Core.Utils.V2;
using MovementEffects;

namespace CYDAVIK.Assessments.V1
{
    public class AssessmentLoadingIndicatorService : IAssessmentLoadingIndicatorService, IDisposable
    {
        /// <summary>
        /// Resources path of the prefab that InputBlockerOn instantiates the first time and reuses
        /// after that.
        /// </summary>
        private const string INPUT_BLOCKER_PATH = "InputBlocker";

        [Inject]
        private ICommandDispatcher _commandDispatcher = null;

        /// <summary>
        /// Duplicates are rejected when added, so each process appears at most once, and the
        /// indicator stays wanted while any entry remains.
        /// </summary>
        private List<ILoadingProcess> _loadingProcesses = new List<ILoadingProcess>();
        /// <summary>
        /// Lets CheckShowIndicator act only when the state changes, and send LoadingCompleteCommand
        /// only when an indicator it had shown is hidden.
        /// </summary>
        private bool _indicatorShowing;

        private GameObject _inputBlocker;

        public void Dispose()
        {
            _commandDispatcher = null;
        }
        public void AddLoadingProcess(ILoadingProcess loadingProcess)
        {
            if (_loadingProcesses.Contains(loadingProcess))
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Attempting to add a redundant loading process");
                return;
            }

            _loadingProcesses.Add(loadingProcess);
            InputBlockerOn();

            // The blocker goes on now, but the indicator waits 0.2 s. If the process is removed
            // within that window, both delayed checks find the list empty and the indicator never
            // appears.
            Timing.CallDelayed(0.2f, CheckShowIndicator);
        }

        public void RemoveLoadingProcess(ILoadingProcess loadingProcess)
        {
            if (!_loadingProcesses.Contains(loadingProcess))
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Attempting to remove a nonexistant loading process");
                return;
            }

            _loadingProcesses.Remove(loadingProcess);

            Timing.CallDelayed(0.2f, CheckShowIndicator);
        }

        private void CheckShowIndicator()
        {
            if (_loadingProcesses.Count == 0)
            {
                if (_indicatorShowing)
                {
                    CYDAVIKLog.Log(AssessmentLogCat.Generic, "Hide loading indicator");
                    LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                    _indicatorShowing = false;
                    _commandDispatcher.Dispatch<LoadingCompleteCommand>(new LoadingCompleteCommand());
                }
                InputBlockerOff();
            }
            else if (!_indicatorShowing)
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Show loading indicator");
                LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
                _indicatorShowing = true;
                GarbageCollect();
            }
        }

        private void GarbageCollect()
        {
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        private void InputBlockerOn()
        {
            if (_inputBlocker == null)
            {
                _inputBlocker = UnityEngine.Object.Instantiate(Resources.Load(INPUT_BLOCKER_PATH)) as GameObject;
                var uiLayer = UILayer.Find();
                _inputBlocker.transform.SetParent(uiLayer.transform, false);
                // Made the first child of the UI layer, so it is drawn before its later siblings.
                _inputBlocker.transform.SetAsFirstSibling();
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Input blocker created");
            }

            _inputBlocker.SetActive(true);
        }

        private void InputBlockerOff()
        {
            if (_inputBlocker != null)
            {
                _inputBlocker.SetActive(false);
            }
        }
    }
}
