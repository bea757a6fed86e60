/*
 * Handles the buy-now button for a room location. Setup must run before PriceSet, since Setup
 * finds the price text, and LocationSet must run before any click or hold, since both read
 * location. Presses are ignored while the location is inactive. Otherwise a click resets the
 * selector's idle timer and asks the location to buy, and a hold resets the timer, stops all
 * sounds and plays the buy-now sound.
 */
using CYDAVIK.UnityAudio.V1;
using TMPro;
using UnityEngine.UI;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	/// <summary>
	/// Button buy now.
	/// </summary>
	[ButtonHandlerClass("ButtonBuyNow")]
	public class ButtonBuyNow : ButtonHandler
	{
		#region Constants

		private const string OBJ_TEXT_PRICE = "Ticket/Price";

		private const string SOUND_BUY_NOW = "my_room_sfx_buy_now";
		#endregion

		#region Public Members

		public Button button;
		#endregion

		#region Private Members
		private TextMeshProUGUI price;
		private Location location;
		#endregion

		#region Public Methods

		public void CleanUp()
		{
			location = null;
			button = null;
			price = null;
		}

		public void Setup()
		{
			price = transform.FindObjectGetComponent<TextMeshProUGUI>(OBJ_TEXT_PRICE);
			button = transform.GetComponent<Button>();
		}

		public void LocationSet(Location location)
		{
			this.location = location;
		}

		#endregion

		#region Event Handlers 

		public override void OnButtonClicked(GameObject sender)
		{
			if (!location.ActiveGet())
			{
				return;
			}

			LocationSelector.Instance.IdleStartTimeReset();
			location.AttemptBuyLocation();
		}

		public override void OnHold(GameObject sender)
		{
			if (!location.ActiveGet())
			{
				return;
			}

			LocationSelector.Instance.IdleStartTimeReset();
			UnityAudioPlayerController.instance.StopAllSounds(false);
			UnityAudioPlayerController.instance.PlaySoundById(SOUND_BUY_NOW, null, null, false);
		}

		/// <summary>
		/// Sets the price of the item to buy, used to display on buy now
		/// </summary>
		/// <param name="price"></param>
		public void PriceSet(string price)
		{
			// Appends a T to the given text, so "50" shows as "50T".
			this.price.text = price + "T";
		}
		#endregion
	}
}
