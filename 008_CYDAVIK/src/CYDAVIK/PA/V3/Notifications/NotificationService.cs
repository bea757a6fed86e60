/*
 * Lazily created singleton that gathers notifications by type. Each type maps to a
 * request-parameter dictionary and a web service wrapper that fetches and dismisses through the
 * API and keeps the latest payload. When a fetch or dismiss succeeds, the wrapper calls back, and
 * the service marks its cached total dirty and sends NotificationsUpdatedSC. The total is
 * recomputed only when read while dirty. Login also dirties it but doesn't refetch.
 */
using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Utils.V2;

using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.IOC.V1;
using CYDAVIK.Core.Synapse.V1;

using CYDAVIK.AppSession.V1;

using CYDAVIK.WebServices.V1;

using CYDAVIK.Assessments.V1;

using CYDAVIK.PA.V2;

namespace CYDAVIK.PA.V3.Notifications
{
	public class NotificationService
	{
		/// <summary>
		/// Sent through the Transmitter after a successful update or dismiss. It carries which
		/// notification type changed.
		/// </summary>
		public class NotificationsUpdatedSC : SynapseCommand
		{
			public NotificationType NotificationType;
			
			public NotificationsUpdatedSC(NotificationType notificationType)
			{
				NotificationType = notificationType;
			}
		}

		private static NotificationService _instance;
		private int _notificationCount = 0;
		/// <summary>
		/// In each tuple, First holds the parameters passed to UpdateNotifications and Second holds
		/// the wrapper. The registered type uses null parameters.
		/// </summary>
		private Dictionary<NotificationType, Tuple<Dictionary<string, string>, INotificationWebServiceWrapper>> _notificationWebServiceWrappers = new Dictionary<NotificationType, Tuple<Dictionary<string, string>, INotificationWebServiceWrapper>>();

		/// <summary>
		/// Starts true so the first read of NotificationCount computes a value.
		/// </summary>
		private bool _countIsDirty = true;

		[Inject]
		private ITransmitter _transmitter;

		/// <summary>
		/// The constructor is private, so Instance is the only way to get the service. The login
		/// listener is added only when the core context exists.
		/// </summary>
		private NotificationService()
		{
			CYDAVIKCoreContext context = Context.GetContext<CYDAVIKCoreContext>();
			if(context != null)
			{
				_transmitter = context.Container.Resolve<ITransmitter>();
				_transmitter.AddListener<LoginSuccessSC>(OnUserLogin);
			}
			else
			{
				CYDAVIKLog.LogWarning("CoreContext is null");
			}

			// On phones nothing is registered, so counts are 0 and lookups by type log warnings.
			if (QualityManager.GetDeviceType() != HandheldType.PHONE)
			{
				_notificationWebServiceWrappers.Add(NotificationType.ParentAssessmentNotification, new Tuple<Dictionary<string, string>, INotificationWebServiceWrapper>(null, new NotificationWebServiceWrapper<ParentNotificationsPayload>(NotificationType.ParentAssessmentNotification, AssessmentCenterConstants.USER_GET_ASSESSMENT_NOTIFICATIONS, AssessmentCenterConstants.USER_DISMISS_ASSESSMENT_NOTIFICATIONS, OnNotificationUpdated, OnNotificationDismissed)));
			}
		}

		public static NotificationService Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = new NotificationService();
				}
				return _instance;
			}
		}

		public int NotificationCount
		{
			get
			{
				// Sums the counts of wrappers that already hold a payload. For example, one
				// wrapper with 3 and one with no payload give 3.
				if (_countIsDirty)
				{
					_notificationCount = 0;

					foreach (Tuple<Dictionary<string, string>, INotificationWebServiceWrapper> wrapperTuple in _notificationWebServiceWrappers.Values)
					{
						if (wrapperTuple.Second.Payload != null)
						{
							_notificationCount += wrapperTuple.Second.Payload.NotificationCount;
						}
					}
					_countIsDirty = false;
				}
				return _notificationCount;
			}
		}
		

		public void UpdateNotifications()
		{
			foreach(Tuple<Dictionary<string, string>, INotificationWebServiceWrapper> wrapperTuple in _notificationWebServiceWrappers.Values)
			{
				// The requests are asynchronous, so the count changes only when their callbacks
				// arrive.
				wrapperTuple.Second.UpdateNotifications(wrapperTuple.First);
			}
		}

		public void UpdateNotificationsByType(NotificationType type)
		{
			if(_notificationWebServiceWrappers.ContainsKey(type))
			{
				Tuple<Dictionary<string, string>, INotificationWebServiceWrapper> wrapperTuple = _notificationWebServiceWrappers[type];
				wrapperTuple.Second.UpdateNotifications(wrapperTuple.First);
			}
			else
			{
				Debug.LogWarningFormat("Update method for NotificationType {0} does not exist",type);
			}
		}

		public void DismissNotification(NotificationType type, int notificationId)
		{
			if (_notificationWebServiceWrappers.ContainsKey(type))
			{
				_notificationWebServiceWrappers[type].Second.DismissNotification(notificationId);
			}
			else
			{
				Debug.LogWarningFormat("Dismiss method for NotificationType {0} does not exist", type);
			}
		}

		public int GetNotificationCountByType(NotificationType type)
		{
			if (_notificationWebServiceWrappers.ContainsKey(type))
			{
				INotificationPayload payload = _notificationWebServiceWrappers[type].Second.Payload;
				// A type with no fetched payload yet counts as 0.
				return payload != null ? payload.NotificationCount : 0;
			}
			else
			{
				Debug.LogWarningFormat("Payload for NotificationType {0} does not exist", type);
				return 0;
			}
        }

		public T GetNotificationPayloadByType<T>(NotificationType type) where T : Payload, INotificationPayload
		{
			if (_notificationWebServiceWrappers.ContainsKey(type))
			{
				// Returns null before the first successful fetch. The cast throws if the stored
				// payload isn't a T.
				return (T) _notificationWebServiceWrappers[type].Second.Payload;
			}
			else
			{
				Debug.LogWarningFormat("Payload for NotificationType {0} does not exist", type);
				return null;
			}
		}



		private void OnNotificationUpdated(NotificationType notificationType, bool success)
		{
			HandleNotificationChanged(notificationType, success);
		}

		/// <summary>
		/// The notification id is ignored here, so updates and dismissals share one handler.
		/// </summary>
		private void OnNotificationDismissed(NotificationType notificationType, int notificationId, bool success)
		{
			HandleNotificationChanged(notificationType, success);
		}

		/// <summary>
		/// The flag is the request's success. Failed requests neither dirty the count nor send the
		/// command.
		/// </summary>
		private void HandleNotificationChanged(NotificationType notificationType, bool hasChanged)
		{
			if (hasChanged)
			{
				_countIsDirty = true;
				Transmitter.instance.Send<NotificationsUpdatedSC>(new NotificationsUpdatedSC(notificationType));
			}
		}

		/// <summary>
		/// Only the cached count is invalidated. The stored payloads stay until the next update.
		/// </summary>
		public void OnUserLogin(LoginSuccessSC command)
		{
			_countIsDirty = true;
		}
	
		/// <summary>
		/// Runs only when the instance is garbage collected.
		/// </summary>
		~NotificationService()
		{
			_transmitter.RemoveListener<LoginSuccessSC>(OnUserLogin);
		}
	}

	/// <summary>
	/// Wraps a pair of endpoints for one notification type. It fetches and stores a payload of type
	/// T, sends dismissals, and reports each result through the callbacks given to it.
	/// </summary>
	public class NotificationWebServiceWrapper<T> : INotificationWebServiceWrapper where T:Payload, INotificationPayload
	{
		protected System.Action<NotificationType, bool> _updateCallback;
		protected System.Action<NotificationType, int, bool> _dismissCallback;
		protected NotificationType _notificationType;

		protected T _payload;

		public INotificationPayload Payload
		{
			get
			{
				return _payload;
			}
		}

		/// <summary>
		/// False while an update request is outstanding. It becomes true after either success or
		/// failure.
		/// </summary>
		public bool IsComplete { get; set; }

		protected string _updateEndpoint;
		protected string _dismissEndpoint;

		public NotificationWebServiceWrapper(NotificationType notificationType, string updateEndpoint, string dismissEndpoint, System.Action<NotificationType,bool> updateCallback = null, System.Action<NotificationType,int,bool> dismissCallback = null)
		{
			_notificationType = notificationType;
			_updateCallback = updateCallback;
			_dismissCallback = dismissCallback;
			_updateEndpoint = updateEndpoint;
			_dismissEndpoint = dismissEndpoint;
		}

		public void UpdateNotifications(Dictionary<string, string> parameters)
		{
			IsComplete = false;

			// OnUpdateFailed handles both failure paths of the request.
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<T>>(_updateEndpoint,
				parameters, OnUpdateSuccess, OnUpdateFailed, OnUpdateFailed, 2);
		}

		public void DismissNotification(int notificationId)
		{
			Dictionary<string, string> dismissParams = new Dictionary<string, string>();
			// The id is wrapped in nested brackets. For example, id 42 gives "[[42]]".
			dismissParams.Add("arguments", "[["+notificationId+"]]");

			// One closure captures the id for both failure paths.
			System.Action onDismissFailed = delegate{ OnDismissFailure(notificationId); };

			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>(_dismissEndpoint, dismissParams, (CYDAVIKWebServicesResponse<Payload> response) => { OnDismissSuccess(notificationId, response); }, onDismissFailed, onDismissFailed, 2);
		}

		private void OnDismissSuccess(int notificationId, CYDAVIKWebServicesResponse<Payload> response)
		{
			// The notification is removed from the local payload only when the server reports
			// success.
			if (response.m_success)
			{
				_payload.RemoveNotification(notificationId);
			}
			
			// This wrapper must be given a dismiss callback, because it is called here without a
			// null check.
			_dismissCallback(_notificationType, notificationId, response.m_success);
		}

		private void OnDismissFailure(int notificationId)
		{
			_dismissCallback(_notificationType, notificationId, false);
		}

		private void OnUpdateSuccess(CYDAVIKWebServicesResponse<T> response)
		{
			IsComplete = true;

			// A failed or empty response keeps the previous payload, so the counts stay as they
			// were.
			if (response.m_success && response.m_payload != null)
			{
				_payload = response.m_payload;
			}

			if (_updateCallback != null)
			{
				_updateCallback(_notificationType, response.m_success);
			}

		}

		private void OnUpdateFailed()
		{
			IsComplete = true;

			Debug.LogErrorFormat("{0}: Failed/Timed-out for type {1}", "NotificationApi", _notificationType);

			if (_updateCallback != null)
			{
				_updateCallback(_notificationType, false);
			}
		}
	}
}
