/*
 * Tracks which learning path environment is shown as an offset and asks the injected API proxy for
 * the payload at that offset. The next and previous calls move the offset by one, and the default
 * call resets it to zero. Each path ends in LoadEnvironment, which stores onComplete and starts
 * BuildPathPayload. The response becomes CurrentEnvironment before the stored action runs, so
 * callers can read the new environment from either place.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Bundles.V2;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Payload;
using CYDAVIK.WebServices.V1;
using Ionic.Zlib;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Utils
{
	public class LearningPathEnvironmentService : ILearningPathEnvironmentService {

		public LearningPathEnvironmentService() {

		}

		[Inject]
		private IApiProxy _apiProxy;

		[Inject]
		private ICommandDispatcher _commandDispatcher;

		protected List<ILearningPathEnvironment> _environments = new List<ILearningPathEnvironment>(5);
		public int LoadedEnvironmentCount { get { return _environments.Count; } }

		protected int _currentOffset = 0;
		public int CurrentOffset { get { return _currentOffset; } }
		public ILearningPathEnvironment CurrentEnvironment { get; protected set; }

		/// <summary>
		/// Holds one pending onComplete. A second load started before a response arrives overwrites
		/// it, and the first response to arrive then calls the newer action.
		/// </summary>
		private Action<ILearningPathEnvironment> _onCompleteAction = null;

		public void LoadNextEnvironment(Action<ILearningPathEnvironment> onComplete, Action onFailure, Action onTimeout) {

			Debug.Log ("LoadNextEnvironment");

			if (CurrentEnvironment == null) {
				Debug.Log ("CurrentEnvironment is null");
				LoadDefaultEnvironment (onComplete, onFailure, onTimeout);
				return;
			}

      if (_currentOffset == 0) {
        LoadDefaultEnvironment (onComplete, onFailure, onTimeout);
        return;
      }

			_currentOffset++;
			LoadEnvironment( onComplete, onFailure, onTimeout);
		}

		public void LoadPreviousEnvironment(Action<ILearningPathEnvironment> onComplete, Action onFailure, Action onTimeout) {

			if (CurrentEnvironment == null) {
				LoadDefaultEnvironment (onComplete, onFailure, onTimeout);
				return;
			}

			// When the current environment forbids moving back, the offset stays where it is and
			// the caller gets the current environment at once, with no request.
			if (!CurrentEnvironment.AllowMoveBack) {
				onComplete.Invoke (CurrentEnvironment);
				return;
			}

			_currentOffset--;
			LoadEnvironment(onComplete, onFailure, onTimeout);
		}

		public void LoadDefaultEnvironment(Action<ILearningPathEnvironment> onComplete, Action onFailure, Action onTimeout) {
			_currentOffset = 0;
			LoadEnvironment(onComplete, onFailure, onTimeout);
		}

		private void LoadEnvironment(Action<ILearningPathEnvironment> onComplete, Action onFailure, Action onTimeout) {
			Debug.Log (LogColorExtensions.LC_RED ("LoadEnvironment offset - " + _currentOffset));

			_onCompleteAction = onComplete;
			_apiProxy.BuildPathPayload (_currentOffset, OnBuildPathPayloadComplete, onFailure, onTimeout);
		}

		void OnBuildPathPayloadComplete(CYDAVIKWebServicesResponse<LearningPathBuildPathPayload> response)
		{
			Debug.Log( LogColorExtensions.LC1(string.Format ("LearningPathEnvironmentManager.OnBuildPathPayloadComplete() - frame: {0}", Time.frameCount)));

			// Set even when no action is pending, so a response with no waiting caller still
			// changes CurrentEnvironment.
			CurrentEnvironment = response.m_payload;

			if(null == _onCompleteAction) {
				return;
			}

			Action<ILearningPathEnvironment> onCompleteAction = _onCompleteAction;

			// Cleared before the call so a repeated response does not notify the caller twice.
			_onCompleteAction = null;

			onCompleteAction(CurrentEnvironment);
		}

	}
}
