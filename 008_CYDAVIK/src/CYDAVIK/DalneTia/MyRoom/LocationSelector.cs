/*
 * Drives a vertical carousel of five location slots at offsets -2 to 2, with the current location
 * in slot 0 and a matching name label for each slot. Buttons, slot taps and forwarded swipes open
 * the selector and fire animator triggers. Animation callbacks then prefetch the incoming slot,
 * step the room model and rotate the existing Location and LocationName objects one place, so no
 * slot is rebuilt. Each phase holds an InputManager process while it runs, and scrollDist counts
 * the steps left in a scroll. An idle timer or a tap on slot 0 selects the centred location and
 * closes the selector.
 */
using CYDAVIK.DalneTia.MyRoom.Analytics;
using CYDAVIK.DalneTia.MyRoom.Input;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class LocationSelector : MonoBehaviour
	{
		private const string OBJ_BUTTON_DOWN = "VerticalBars/Go UP";
		private const string OBJ_BUTTON_UP = "VerticalBars/Go Down";
		public Button buttonSwipeStop;
		private const string OBJ_BUTTON_SWIPE_STOP = "Swipe_Stop";
		private const string OBJ_SLOT_NEG_2 = "Locations/Location_-2";
		private const string OBJ_SLOT_NEG_1 = "Locations/Location_-1";
		private const string OBJ_SLOT_0 = "Locations/Location_0";
		private const string OBJ_SLOT_1 = "Locations/Location_1";
		private const string OBJ_SLOT_2 = "Locations/Location_2";

		private const string OBJ_SLOT_NAME_NEG_2 = "Locations/Location_-2_border/";
		private const string OBJ_SLOT_NAME_NEG_1 = "Locations/Location_-1_border/";
		private const string OBJ_SLOT_NAME_0 = "Locations/Location_0_border/";
		private const string OBJ_SLOT_NAME_1 = "Locations/Location_1_border/";
		private const string OBJ_SLOT_NAME_2 = "Locations/Location_2_border/";

		private const string PROCESS_ENTER = "LOCATION_SELECTOR_ENTER";
		private const string PROCESS_EXIT = "LOCATION_SELECTOR_EXIT";
		private const string PROCESS_SCROLL_DOWN = "LOCATION_SELECTOR_SCROLL_DOWN";
		private const string PROCESS_SCROLL_UP = "LOCATION_SELECTOR_SCROLL_UP";

		private const string ANIM_ENTER = "EnterLocation";
		private const string ANIM_EXIT = "TimeUp";
		private const string ANIM_SCROLL_DOWN = "Down";
		private const string ANIM_SCROLL_UP = "Up";
		private const string ANIM_SCROLL_LOOP = "Scroll_Loop";

		private const float SCROLL_RATIO = 30.0f;
		/// <summary>
		/// Divisor that turns scrollDist into animator speed when more than one step is queued; see
		/// ScrollSpeedAdjust.
		/// </summary>
		private const float SCROLL_SPEED_RATIO = 1.5f;

		/// <summary>
		/// Set by the first selector to run Setup; slots forward their swipes through it.
		/// </summary>
		public static LocationSelector Instance = null;

		/// <summary>
		/// Seconds without a scroll step before an open selector selects the centred location by
		/// itself.
		/// </summary>
		private float idleDuration = 4.0f;
		private float idleStartTime;

		private Button buttonDown;
		private Button buttonUp;
		private Button buttonSlot_0;
		private Button buttonSlot_1;
		private Button buttonSlotNeg_1;

		private LocationSelectorSlot slotNeg_2;
		private LocationSelectorSlot slotNeg_1;
		private LocationSelectorSlot slot_0;
		private LocationSelectorSlot slot_1;
		private LocationSelectorSlot slot_2;

		private LocationSelectorSlotName slotNameNeg_2;
		private LocationSelectorSlotName slotNameNeg_1;
		private LocationSelectorSlotName slotName_0;
		private LocationSelectorSlotName slotName_1;
		private LocationSelectorSlotName slotName_2;

		/// <summary>
		/// True from Enter until ExitDone, so it stays set while the close animation plays.
		/// </summary>
		private bool inLocationSelector;

		private Animator animator;
		/// <summary>
		/// Scroll steps still to play. Each scroll exit callback takes one off and retriggers the
		/// same animation while it stays above zero.
		/// </summary>
		private int scrollDist;

		/// <summary>
		/// Id last reported to analytics. Setup seeds it, so selecting the starting location again
		/// sends nothing.
		/// </summary>
		private long lastLocationSelected;

		private const string SOUND_LOCATION_NAVIGATE = "my_room_location_navigate";
		private const string SOUND_LOCATION_GROW = "my_room_sfx_location_grow";

		public void Update()
		{
			// The idle timer is checked only while the selector is open and no InputManager
			// process is held.
			if (inLocationSelector && !InputManager.Instance.IsProcess())
			{
				IdleTimeCheck();
			}
		}

		#region Animation
		/// <summary>
		/// Fades in the centred name. AnimationOpenExit later releases the enter process that Enter
		/// set.
		/// </summary>
		public void AnimationOpenEnter()
		{
			float delay = 0.0f;
			slotName_0.locationName.FadeIn(delay);
		}

		public void AnimationOpenExit()
		{
			EnterDone();
		}

		public void AnimationCloseEnter()
		{
			float delay = 0.0f;
			slotName_0.locationName.FadeOut(delay);
		}

		public void AnimationCloseExit()
		{
			ExitDone();
		}

		/// <summary>
		/// Starts one upward step. It holds the scroll-up process and enables the swipe-stop
		/// button. It cross-fades the centre name to the name in slot -1 and sets speed and loop
		/// from scrollDist. It loads slot -2 with the entry at active index + 2, then fades out
		/// slot 0's avatar.
		/// </summary>
		public void AnimationScrollUpEnter()
		{
			InputManager.Instance.ProcessSet(PROCESS_SCROLL_UP);
			SwipeStopEnabled();

			slotName_0.locationName.FadeOut(0.0f);
			slotNameNeg_1.locationName.FadeIn(0.0f);

			ScrollSpeedAdjust();
			AudioPlayLocationNavigate();

			SlotsShiftUpLoad();

			slot_0.location.AvatarFadeOut();
		}

		/// <summary>
		/// Finishes one upward step: the model moves with LocationNext and the slots rotate so slot
		/// -1's content becomes slot 0. Example: scrollDist 2 drops to 1 and the up animation is
		/// triggered again, while at 0 the room name is voiced after 0.4 s.
		/// </summary>
		public void AnimationScrollUpExit()
		{
			scrollDist--;
			MyRoomManager.Instance.model.LocationNext();

			SlotsShiftUp();

			IdleStartTimeReset();
			InputManager.Instance.ProcessRelease(PROCESS_SCROLL_UP);
			SwipeStopDisabled();

			if (scrollDist > 0)
			{
				ScrollUpAnimation();
			}
			else
			{
				float delay = 0.4f;
				slot_0.location.AudioPlayRoomName(delay);
			}
		}

		/// <summary>
		/// Mirror of AnimationScrollUpEnter: it cross-fades to slot 1's name and prefetches slot 2
		/// with the entry at active index - 2.
		/// </summary>
		public void AnimationScrollDownEnter()
		{
			InputManager.Instance.ProcessSet(PROCESS_SCROLL_DOWN);
			SwipeStopEnabled();

			slotName_0.locationName.FadeOut(0.0f);
			slotName_1.locationName.FadeIn(0.0f);

			ScrollSpeedAdjust();
			AudioPlayLocationNavigate();

			SlotsShiftDownLoad();

			slot_0.location.AvatarFadeOut();
		}

		/// <summary>
		/// Mirror of AnimationScrollUpExit: it steps the model with LocationPrevious and moves slot
		/// 1's content into slot 0.
		/// </summary>
		public void AnimationScrollDownExit()
		{
			scrollDist--;
			MyRoomManager.Instance.model.LocationPrevious();

			SlotsShiftDown();

			IdleStartTimeReset();
			InputManager.Instance.ProcessRelease(PROCESS_SCROLL_DOWN);
			SwipeStopDisabled();

			if (scrollDist > 0)
			{
				ScrollDownAnimation();
			}
			else
			{
				float delay = 0.4f;
				slot_0.location.AudioPlayRoomName(delay);
			}
		}
		#endregion Animation

		#region Button

		/// <summary>
		/// Opens the selector if it is closed (Enter returns early when already open) and queues
		/// one downward step.
		/// </summary>
		public void ButtonDownClicked()
		{
			if (!InputManager.Instance.CanButtonBeClicked())
			{
				return;
			}

			Enter();
			ScrollDown();
		}

		/// <summary>
		/// Acts only while a scroll step holds its process; at any other time a tap does nothing.
		/// </summary>
		public void ButtonSwipeStopClicked()
		{
			if (InputManager.Instance.ProcessGet() == PROCESS_SCROLL_DOWN ||
				InputManager.Instance.ProcessGet() == PROCESS_SCROLL_UP)
			{
				SwipeStop();
			}
		}

		public void ButtonUpClicked()
		{
			if (!InputManager.Instance.CanButtonBeClicked())
			{
				return;
			}

			Enter();
			ScrollUp();
		}

		/// <summary>
		/// Tapping the slot below the centre acts like the down button, and tapping slot -1 acts
		/// like the up button.
		/// </summary>
		public void ButtonSlot1Clicked()
		{
			ButtonDownClicked();
		}

		public void ButtonSlot0Clicked()
		{
			// LocationSelected ignores this tap when the selector is closed.
			if (!InputManager.Instance.CanButtonBeClicked())
			{
				return;
			}

			LocationSelected();
		}

		public void ButtonSlotNeg1Clicked()
		{
			ButtonUpClicked();
		}

		public void ButtonSlotEnabledSet(bool enabled)
		{
			// Only slots -1, 0 and 1 have buttons, all wired in SetupButtons.
			buttonSlot_0.enabled = enabled;
			buttonSlot_1.enabled = enabled;
			buttonSlotNeg_1.enabled = enabled;
		}
		#endregion Button

		public void CleanUp()
		{
			// Removes the listeners added in SetupButtons, then cleans up all five slots.
			buttonDown.onClick.RemoveListener(ButtonDownClicked);
			buttonUp.onClick.RemoveListener(ButtonUpClicked);
			buttonSwipeStop.onClick.RemoveListener(ButtonSwipeStopClicked);
			buttonSlot_0.onClick.RemoveListener(ButtonSlot0Clicked);
			buttonSlot_1.onClick.RemoveListener(ButtonSlot1Clicked);
			buttonSlotNeg_1.onClick.RemoveListener(ButtonSlotNeg1Clicked);

			slot_0.CleanUp();
			slot_1.CleanUp();
			slot_2.CleanUp();
			slotNeg_1.CleanUp();
			slotNeg_2.CleanUp();
		}

		public void ToggleEnterExit()
		{
			if (inLocationSelector)
			{
				// When the selector is open, selecting the centred location is also how it closes.
				LocationSelected();
			}
			else
			{
				Enter();
			}
		}

		public void Enter()
		{
			if (inLocationSelector)
			{
				return;
			}

			// Idle time starts counting here. All five slots then lose their layers and active
			// state, and PROCESS_ENTER is held until the open animation ends and calls EnterDone.
			IdleStartTimeReset();

			inLocationSelector = true;

			slot_0.LocationEnable(false);
			slot_1.LocationEnable(false);
			slot_2.LocationEnable(false);
			slotNeg_1.LocationEnable(false);
			slotNeg_2.LocationEnable(false);

			AudioPlayLocationGrow();
			slot_0.ActiveSet(false);
			slot_1.ActiveSet(false);
			slot_2.ActiveSet(false);
			slotNeg_1.ActiveSet(false);
			slotNeg_2.ActiveSet(false);

			InputManager.Instance.ProcessSet(PROCESS_ENTER);
			animator.SetTrigger(ANIM_ENTER);
		}

		public void EnterDone()
		{
			InputManager.Instance.ProcessRelease(PROCESS_ENTER);
		}

		public void Exit()
		{
			if (!inLocationSelector)
			{
				return;
			}

			// Only starts the close; ExitDone clears inLocationSelector once the close animation
			// ends.
			animator.SetTrigger(ANIM_EXIT);
			InputManager.Instance.ProcessSet(PROCESS_EXIT);
		}

		private void ExitDone()
		{
			inLocationSelector = false;

			// Only slot 0 gets its layers back; the other slots keep the disabled state set by
			// Enter.
			slot_0.LocationEnable(true);
			slotName_0.locationName.Hide();

			InputManager.Instance.ProcessRelease(PROCESS_EXIT);
		}

		private void IdleTimeCheck()
		{
			// Example: with idleStartTime 10.0 and idleDuration 4.0, the first frame after
			// Time.time passes 14.0 selects the location.
			if (Time.time > idleStartTime + idleDuration)
			{
				LocationSelected();
			}
		}

		public void IdleStartTimeReset()
		{
			idleStartTime = Time.time;
		}

		public bool IsOpen()
		{
			return inLocationSelector;
		}

		public void LocationSelected(bool forceSelect = false)
		{
			// forceSelect lets a caller select while the selector is closed; in that case the Exit
			// call at the end returns early.
			if (!inLocationSelector && !forceSelect)
			{
				return;
			}

			slot_0.ActiveSet(true);
			float delay = 0.0f;
			slotName_0.locationName.FadeOut(delay);

			Location location = LocationCurrentGet();
			location.Selected();

			// Analytics receive a location change only when the model's active id differs from the
			// last id reported.
			if (lastLocationSelected != MyRoomManager.Instance.model.LocationActiveIdGet())
			{
				lastLocationSelected = MyRoomManager.Instance.model.LocationActiveIdGet();

				AnalyticsMessenger.SendLocationChange(MyRoomManager.Instance.model.LocationActiveIdGet());
			}

			Exit();
		}

		public Location LocationCurrentGet()
		{
			return slot_0.location;
		}

		private void ScrollDown()
		{
			// Queues one downward step and reports a next-room click; the step itself runs in the
			// animation callbacks.
			ScrollDistSet(1);
			ScrollDownAnimation();

			AnalyticsMessenger.SendNextRoomClick();
		}

		private void ScrollDownAnimation()
		{
			animator.SetTrigger(ANIM_SCROLL_DOWN);
		}

		private void ScrollUp()
		{
			ScrollDistSet(1);
			ScrollUpAnimation();

			AnalyticsMessenger.SendPrevRoomClick();
		}

		private void ScrollUpAnimation()
		{
			animator.SetTrigger(ANIM_SCROLL_UP);
		}

		private void ScrollDistSet(int dist)
		{
			scrollDist = dist;
		}

		private void ScrollDataProcess(Vector2 data)
		{
			int dist = Mathf.RoundToInt(Mathf.Abs(data.y) / SCROLL_RATIO);
			ScrollDistSet(dist);
		}

		private void ScrollSpeedAdjust()
		{
			// Example: scrollDist 3 gives speed 3 / 1.5 = 2.0 with the loop flag set, while
			// scrollDist 1 or 0 keeps speed 1 and clears the loop.
			float speed = 1.0f;

			if (scrollDist > 1)
			{
				speed = scrollDist / SCROLL_SPEED_RATIO;

				AnimationScrollLoop(true);
			}
			else
			{
				AnimationScrollLoop(false);
			}

			if (speed < 1.0f)
			{
				speed = 1.0f;
			}

			animator.speed = speed;
		}

		public void Setup()
		{
			// Order matters: the slots and their names must exist before SlotsFill loads them from
			// the model's active location.
			SetupInstance();
			SetupReferences();
			SetupButtons();
			SetupSlots();
			SetupSlotsNames();
			SlotsFill();

			lastLocationSelected = MyRoomManager.Instance.model.LocationActiveIdGet();
		}

		private void SetupButtons()
		{
			buttonDown = transform.FindObjectGetComponent<Button>(OBJ_BUTTON_DOWN);
			// A threshold of 0 makes every point of the button's rect take clicks, whatever the
			// image's alpha.
			buttonDown.image.alphaHitTestMinimumThreshold = 0.0f;
			buttonDown.onClick.AddListener(ButtonDownClicked);

			buttonUp = transform.FindObjectGetComponent<Button>(OBJ_BUTTON_UP);
			buttonUp.image.alphaHitTestMinimumThreshold = 0.0f;
			buttonUp.onClick.AddListener(ButtonUpClicked);

			buttonSwipeStop = transform.FindObjectGetComponent<Button>(OBJ_BUTTON_SWIPE_STOP);
			buttonSwipeStop.onClick.AddListener(ButtonSwipeStopClicked);
			SwipeStopDisabled();

			buttonSlot_0 = transform.FindObjectGetComponent<Button>(OBJ_SLOT_0);
			buttonSlot_0.onClick.AddListener(ButtonSlot0Clicked);

			buttonSlot_1 = transform.FindObjectGetComponent<Button>(OBJ_SLOT_1);
			buttonSlot_1.onClick.AddListener(ButtonSlot1Clicked);

			buttonSlotNeg_1 = transform.FindObjectGetComponent<Button>(OBJ_SLOT_NEG_1);
			buttonSlotNeg_1.onClick.AddListener(ButtonSlotNeg1Clicked);
		}

		private void SetupInstance()
		{
			// The first selector to set up becomes Instance; any later one destroys its own
			// component.
			if (Instance == null)
			{
				Instance = this;
			}
			else
			{
				Destroy(this);
			}
		}

		private void SetupReferences()
		{
			// The Animator is looked up on this object or one of its parents.
			animator = GetComponentInParent<Animator>();
		}

		private void SetupSlots()
		{
			slotNeg_2 = transform.FindObjectAddComponent<LocationSelectorSlot>(OBJ_SLOT_NEG_2);
			slotNeg_2.Setup();

			slotNeg_1 = transform.FindObjectAddComponent<LocationSelectorSlot>(OBJ_SLOT_NEG_1);
			slotNeg_1.Setup();

			slot_0 = transform.FindObjectAddComponent<LocationSelectorSlot>(OBJ_SLOT_0);
			slot_0.Setup();
			// Only slot 0 starts with its layers enabled and active.
			slot_0.LocationEnable(true);
			slot_0.ActiveSet(true);

			slot_1 = transform.FindObjectAddComponent<LocationSelectorSlot>(OBJ_SLOT_1);
			slot_1.Setup();

			slot_2 = transform.FindObjectAddComponent<LocationSelectorSlot>(OBJ_SLOT_2);
			slot_2.Setup();
		}

		private void SetupSlotsNames()
		{
			slotNameNeg_2 = transform.FindObjectAddComponent<LocationSelectorSlotName>(OBJ_SLOT_NAME_NEG_2);
			slotNameNeg_2.Setup();

			slotNameNeg_1 = transform.FindObjectAddComponent<LocationSelectorSlotName>(OBJ_SLOT_NAME_NEG_1);
			slotNameNeg_1.Setup();

			slotName_0 = transform.FindObjectAddComponent<LocationSelectorSlotName>(OBJ_SLOT_NAME_0);
			slotName_0.Setup();

			slotName_1 = transform.FindObjectAddComponent<LocationSelectorSlotName>(OBJ_SLOT_NAME_1);
			slotName_1.Setup();

			slotName_2 = transform.FindObjectAddComponent<LocationSelectorSlotName>(OBJ_SLOT_NAME_2);
			slotName_2.Setup();
		}

		private void SlotsFill()
		{
			SlotFill(slot_0, slotName_0, 0);
			SlotFill(slot_1, slotName_1, 1);
			SlotFill(slotNeg_1, slotNameNeg_1, -1);
		}

		private void SlotFill(LocationSelectorSlot slotLocation, LocationSelectorSlotName slotName, int indexAdjustment)
		{
			// The offset is negated, so slot 1 shows the entry before the active index and slot -1
			// the entry after it. Example: with active index 5, slot 1 gets 4 and slot -1 gets 6,
			// each passed through LocationIndexAdjust before the id lookup.
			indexAdjustment = indexAdjustment * -1;
			int activeIndex = MyRoomManager.Instance.model.LocationActiveIndexGet();
			activeIndex += indexAdjustment;
			activeIndex = MyRoomManager.Instance.model.LocationIndexAdjust(activeIndex);
			long locationId = MyRoomManager.Instance.model.LocationIDGetFromIndex(activeIndex);

			slotLocation.LocationLoad(locationId);
			slotName.NameLoad(locationId);
		}

		private void SlotsShiftDownLoad()
		{
			SlotFill(slot_2, slotName_2, 2);
		}

		private void SlotsShiftDown()
		{
			// Rotates the objects one place toward slot 0 instead of reloading them: 2 to 1, 1 to
			// 0, 0 to -1, -1 to -2, and the old -2 objects move to slot 2. All references are read
			// first, because each override replaces a slot's field.
			Location tmpSlot_2 = slot_2.location;
			Location tmpSlot_1 = slot_1.location;
			Location tmpSlot_0 = slot_0.location;
			Location tmpSlotNeg_1 = slotNeg_1.location;
			Location tmpSlotNeg_2 = slotNeg_2.location;

			LocationName tmpSlotName_2 = slotName_2.locationName;
			LocationName tmpSlotName_1 = slotName_1.locationName;
			LocationName tmpSlotName_0 = slotName_0.locationName;
			LocationName tmpSlotNameNeg_1 = slotNameNeg_1.locationName;
			LocationName tmpSlotNameNeg_2 = slotNameNeg_2.locationName;

			// The content moving out to slot -2 is unloaded first.
			tmpSlotNeg_1.Unload();
			tmpSlotNameNeg_1.Unload();

			LocationOverride(slot_1, slotName_1, tmpSlot_2, tmpSlotName_2);
			LocationOverride(slot_0, slotName_0, tmpSlot_1, tmpSlotName_1);
			LocationOverride(slotNeg_1, slotNameNeg_1, tmpSlot_0, tmpSlotName_0);
			LocationOverride(slotNeg_2, slotNameNeg_2, tmpSlotNeg_1, tmpSlotNameNeg_1);
			LocationOverride(slot_2, slotName_2, tmpSlotNeg_2, tmpSlotNameNeg_2);

			slot_0.location.AvatarFadeIn();
		}

		private void SlotsShiftUpLoad()
		{
			SlotFill(slotNeg_2, slotNameNeg_2, -2);
		}

		private void SlotsShiftUp()
		{
			Location tmpSlot_2 = slot_2.location;
			Location tmpSlot_1 = slot_1.location;
			Location tmpSlot_0 = slot_0.location;
			Location tmpSlotNeg_1 = slotNeg_1.location;
			Location tmpSlotNeg_2 = slotNeg_2.location;

			LocationName tmpSlotName_2 = slotName_2.locationName;
			LocationName tmpSlotName_1 = slotName_1.locationName;
			LocationName tmpSlotName_0 = slotName_0.locationName;
			LocationName tmpSlotNameNeg_1 = slotNameNeg_1.locationName;
			LocationName tmpSlotNameNeg_2 = slotNameNeg_2.locationName;

			// Opposite rotation: -2 to -1, -1 to 0, 0 to 1, and 1 to 2 after being unloaded, while
			// the old slot 2 objects wrap to slot -2.
			tmpSlot_1.Unload();
			tmpSlotName_1.Unload();

			LocationOverride(slot_2, slotName_2, tmpSlot_1, tmpSlotName_1);
			LocationOverride(slot_1, slotName_1, tmpSlot_0, tmpSlotName_0);
			LocationOverride(slot_0, slotName_0, tmpSlotNeg_1, tmpSlotNameNeg_1);
			LocationOverride(slotNeg_1, slotNameNeg_1, tmpSlotNeg_2, tmpSlotNameNeg_2);
			LocationOverride(slotNeg_2, slotNameNeg_2, tmpSlot_2, tmpSlotName_2);

			slot_0.location.AvatarFadeIn();
		}

		private void LocationOverride(LocationSelectorSlot slotLocation, LocationSelectorSlotName slotName, Location location, LocationName name)
		{
			// Each call reparents the given objects under the target slot.
			slotLocation.LocationOverride(location);
			slotName.NameOverride(name);
		}

		public void SwipeWithData(SwipeDirection swipeDirection, Vector2 data)
		{
			// A swipe never opens the selector. It is ignored unless the selector is already open
			// and InputManager accepts clicks, and directions other than up or down do nothing.
			if (!inLocationSelector)
			{
				return;
			}

			if (!InputManager.Instance.CanButtonBeClicked())
			{
				return;
			}

			switch (swipeDirection)
			{
				case SwipeDirection.DOWN:
					ScrollDown();
					break;
				case SwipeDirection.UP:
					ScrollUp();
					break;
				default:
					break;
			}
		}

		private void SwipeStop()
		{
			// With scrollDist set to 1, the running step's exit callback drops it to 0 and stops
			// instead of replaying.
			ScrollDistSet(1);
			AnimationScrollLoop(false);
			SwipeStopDisabled();
		}

		private void SwipeStopEnabled()
		{
			buttonSwipeStop.enabled = true;
		}

		private void SwipeStopDisabled()
		{
			buttonSwipeStop.enabled = false;
		}

		private void AnimationScrollLoop(bool value)
		{
			animator.SetBool(ANIM_SCROLL_LOOP, value);
		}

		private void AudioPlayLocationGrow()
		{
			bool saveSound = false;
			UnityAudioPlayerController.instance.PlaySoundById(SOUND_LOCATION_GROW, null, null, saveSound);
		}

		private void AudioPlayLocationNavigate()
		{
			bool saveSound = false;
			UnityAudioPlayerController.instance.PlaySoundById(SOUND_LOCATION_NAVIGATE, null, null, saveSound);
		}
	}
}
