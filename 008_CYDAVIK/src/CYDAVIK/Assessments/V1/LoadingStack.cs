/*
 * Counts pending loads for one piece of data and reports whether it is ready. Add and Remove raise
 * and lower the count. When the count goes from zero to one, the stack registers itself with the
 * loading indicator service. When it returns to zero, the stack unregisters, records that data has
 * been loaded at least once, and runs the waiting callbacks. CallWhenHasData waits only for the
 * first completed load, while CallWhenHasCurrentData waits until no load is pending.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace CYDAVIK.Assessments.V1
{
    public class LoadingStack : ILoadingProcess, ILoadingStack
    {
        private bool _everReady;
        private int _loadingProcesses;
        private List<Action> _callbacksWhenFirstReady;
        /// <summary>
        /// Callbacks waiting for the count to reach zero. Unlike the first-ready list, this list is
        /// created again for later loads.
        /// </summary>
        private List<Action> _callbacksWhenNextReady;
        private IAssessmentLoadingIndicatorService _loadingService;

        public bool HasCurrentData
        {
            get
            {
                if(_everReady && _loadingProcesses == 0)
                {
                    return true;
                }
                return false;
            }
        }

        public bool HasData
        {
            get { return _everReady; }
        }

        public bool IsLoading
        {
            get { return _loadingProcesses > 0 ? true : false; }
        }

        public void CallWhenHasData(Action callback)
        {
            if(_everReady)
            {
                callback();
                return;
            }

            if(_callbacksWhenFirstReady == null)
            {
                _callbacksWhenFirstReady = new List<Action>();
            }

            _callbacksWhenFirstReady.Add(callback);
        }

        public void CallWhenHasCurrentData(Action callback)
        {
            if(HasCurrentData)
            {
                callback();
                return;
            }

            if (_callbacksWhenNextReady == null)
            {
                _callbacksWhenNextReady = new List<Action>();
            }

            _callbacksWhenNextReady.Add(callback);
        }

        public void SetLoadingIndicatorService(IAssessmentLoadingIndicatorService service)
        {
            _loadingService = service;
            // A stack that has never finished a load is not current even before any Add, so it
            // registers right away. A later Add from zero registers again, which the service logs
            // and ignores as a duplicate.
            if(!HasCurrentData)
            {
                _loadingService.AddLoadingProcess(this);
            }
        }

        /// <summary>
        /// Example: Add, Add, Remove, Remove gives counts 1, 2, 1, 0. The service is told only at 1
        /// on the way up and at 0 on the way down.
        /// </summary>
        public void Add()
        {
            _loadingProcesses++;
            if(_loadingProcesses == 1 && _loadingService != null)
            {
                _loadingService.AddLoadingProcess(this);
            }
        }

        public void Remove()
        {
            _loadingProcesses--;
            if(_loadingProcesses == 0)
            {
                if(_loadingService != null)
                {
                    _loadingService.RemoveLoadingProcess(this);
                }
                // Set before the callbacks run, so a callback that reads HasData or calls
                // CallWhenHasData sees the data as present and runs at once.
                _everReady = true;
                if(_callbacksWhenFirstReady != null)
                {
                    for (int i = 0; i < _callbacksWhenFirstReady.Count; i++)
                    {
                        _callbacksWhenFirstReady[i]();
                    }
                    _callbacksWhenFirstReady = null;
                }

                if (_callbacksWhenNextReady != null)
                {
                    List<Action> callbacks = _callbacksWhenNextReady;
                    _callbacksWhenNextReady = null;
                    for (int i = 0; i < callbacks.Count; i++)
                    {
                        // A callback that registers another next-ready callback while a load is
                        // pending adds it to a new list, which runs when the count next reaches zero.
                        callbacks[i]();
                    }
                }
            }
        }
    }
}
