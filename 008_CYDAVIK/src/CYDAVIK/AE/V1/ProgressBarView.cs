/*
 * Spawns the progress bar prefab from Resources under this view, destroying any earlier instance,
 * and points Config at the new instance's ProgressBarConfig instead of the child reference.
 */
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
	public class ProgressBarView : View, IProgressBarView
	{
		[ChildReference("Config")] 
		private ProgressBarConfig _config;

		private const string _prefabPath = "AssessmentExperience/ProgressBarNew";

		GameObject _progressBar;

		public ProgressBarConfig Config { get { return _config;} }

		public void Spawn()
		{
			if (_progressBar != null)
			{
				GameObject.Destroy(_progressBar);
			}

			_progressBar = GameObject.Instantiate( (GameObject)Resources.Load(_prefabPath) );
			_progressBar.transform.SetParent(this.transform,false);
			_config = _progressBar.GetComponent<ProgressBarConfig>();

		}
	}
}
