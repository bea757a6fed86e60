using System.Collections.Generic;
using CYDAVIK.Classroom.V1;

namespace CYDAVIK.SubjectPage.ActivityGroup
{
	/// <summary>
	/// Shared store of the activity groups loaded for the current subject page, and the CDN root
	/// their icons are read from. Initalize empties it for a new page.
	/// </summary>
	public class ActivityManager
	{
		private static ActivityManager s_instance;

		public static ActivityManager Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new ActivityManager();
				}
				return s_instance;
			}
		}

		public List<ActivityGroupInfoPayload> ActivityGroupPayloads { get; private set; }

		public string IconURLPath { get; set; }

		private ActivityManager()
		{
			ActivityGroupPayloads = new List<ActivityGroupInfoPayload>();
		}

		public void Initalize()
		{
			ActivityGroupPayloads.Clear();
		}
	}
}
