/*
 * Shows asset download progress on a slider and a status line, driven only by download commands
 * from the Transmitter. A start command shows and resets the view, progress commands tween the
 * slider, and the finish command fills the slider and hides the view.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Synapse.V1;
using TMPro;
using DG.Tweening;

namespace CYDAVIK.DalneTia.AppInit
{
	public class UpdaterView : MonoBehaviour
	{
		[SerializeField] private Slider m_slider;
		[SerializeField] private TextMeshProUGUI m_progressText;

		private void Start()
		{
			// Listeners are removed only in OnDestroy, so they stay registered while the object is
			// inactive. This is what lets a later start command reactivate the view.
			Transmitter.instance.AddListener<ChangeAllAssetsDownloadingProgress>(HandleSC);
			Transmitter.instance.AddListener<FinishDownloadAllAssets>(HandleSC);
			Transmitter.instance.AddListener<StartDownloadAllAssets>(HandleSC); 
		}

		private void OnDestroy()
		{ 
			Transmitter.instance.RemoveListener<ChangeAllAssetsDownloadingProgress>(HandleSC);
			Transmitter.instance.RemoveListener<FinishDownloadAllAssets>(HandleSC);
			Transmitter.instance.RemoveListener<StartDownloadAllAssets>(HandleSC); 
		}

		/// <summary>
		/// Handlers 
		/// </summary>
		public void HandleSC(ChangeAllAssetsDownloadingProgress command)
		{
			m_progressText.text = TypeToText(command.whatAssetTypeLoadedNow);

			m_slider.minValue = 0.0f;
			m_slider.maxValue = 1.0f;
			// The asset type's integer value picks a third of the bar, and its loaded fraction
			// fills that third. For example, value 1 with half loaded gives 1/3 + 0.5/3 = 0.5.
			float newValue = (int)command.whatAssetTypeLoadedNow / 3.0f + command.whatPartIsLoadedOfThisFileType / 3.0f;

			// A zero value is set at once instead of tweened, so a new download starts from an
			// empty bar.
			if(newValue == 0.0f)
			{
				m_slider.value = 0.0f;
				return;
			}
			
			DG.Tweening.DOTween.To(() => m_slider.value, x=> m_slider.value = x, newValue, 0.75f);
		}
		public void HandleSC(FinishDownloadAllAssets command)
		{
			m_slider.value = m_slider.maxValue;
			m_progressText.text = "Congratulations!!! All downloads have been completed! ";
			gameObject.SetActive(false);
		}
		public void HandleSC(StartDownloadAllAssets command)
		{
			gameObject.SetActive(true);

			m_slider.minValue = 0.0f;
			m_slider.maxValue = 1.0f;
			m_slider.value = 0.0f;
			m_progressText.text = "Preparing assets...";
		}

		private string TypeToText(DownloadedAssetType downloadedAssetType)
		{
			// Every branch returns the same message, whatever the asset type.
			if (downloadedAssetType == default(DownloadedAssetType))
				return "Preparing your customized experience...";

			if (downloadedAssetType == DownloadedAssetType.BUNDLES)
				return "Preparing your customized experience...";

			if (downloadedAssetType == DownloadedAssetType.PERSISTENT_CONTAINER)
				return "Preparing your customized experience...";

			return "Preparing your customized experience...";
		}
	}
}
