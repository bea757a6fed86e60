/*
 * Runs the feeding interaction. Begin loads the cursor image, then ActionStart shows the food bag
 * cursor and the bowl. It also starts DoInputUpdate, which follows the pointer, tips the bag over
 * the bowl and fills the bowl as falling particles enter a trigger. Once the bowl is full, the pet
 * eats while FoodBowlUpdate drains the bowl. On eat completion the bowl exits, is hidden and reset
 * after one second, and the base ActionComplete sends analytics and the API call. Fill state lives
 * in _fillAmount, which is shared by the input loop, the particle trigger handler and the draining
 * coroutine.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using MovementEffects;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.AnimationLayer.V1.Interfaces;
using DG.Tweening;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionFeedController : PetActionController<IPetActionFeedView>, IPetActionFeedController
	{
		[Inject] protected IPetParkConstants _constants;

		/// <summary>
		/// Distinct tag so the base CleanUp kills only this controller's coroutines.
		/// </summary>
		protected override string ROUTINE_TAG { get { return "feedActionController"; } }

		protected override string ANALYTICS_ACTION_TYPE
		{
			get
			{
				return _constants.ANALYTICS_ACTION_TYPE_FEED;
			}
		}

		protected override string API_INTERACTION_TYPE
		{
			get
			{
				return _constants.API_INTERACTION_TYPE_FEED;
			}
		}

		protected override string INTERACTION_TYPE
		{
			get
			{
				return _constants.INTERACTION_TYPE_FEED;
			}
		}

		private const string AUDIO_BURP = "burp";
		private const string AUDIO_EATING = "eat";


		/// <summary>
		/// Added to the food spawner at ActionStart and removed when the bowl is full or on
		/// CleanUp; its trigger event drives filling.
		/// </summary>
		private ParticleEventForwarder _foodSpawnerEventForwarder;

		/// <summary>
		/// Reused buffer for particles that entered the trigger, so each callback doesn't allocate
		/// a new list.
		/// </summary>
		private List<ParticleSystem.Particle> _enter = new List<ParticleSystem.Particle>();

		public List<ParticleCollisionEvent> collisionEvents;

		protected Camera _mainCamera;

		protected int _currentStateIndex;

		private bool petEating = false;

		/// <summary>
		/// Rate per second for both filling and draining; at 0.2 draining from full takes 1 / 0.2 =
		/// 5 seconds of eating.
		/// </summary>
		protected const float _fillIncrement = 0.2f;
		/// <summary>
		/// 0 = empty bowl, 1 = full; UpdateBowl clamps it into that range.
		/// </summary>
		private float _fillAmount = 0.0f;

		/// <summary>
		/// The pile's lowest and highest local Y; UpdateBowl interpolates between them.
		/// </summary>
		private float _foodEndY;
		private float _foodStartY;

		protected override void Setup()
		{
			_mainCamera = Camera.main;
			_currentStateIndex = 0;

			_foodEndY = View.FoodPile.transform.localPosition.y;
			// The empty position is one third of the pile height below the full one; for example,
			// end Y 0 and height 300 give start Y -100.
			_foodStartY = _foodEndY - (View.FoodPile.rectTransform.sizeDelta.y / 3.0f);

			// Played at view setup, before Begin, so the pet looks hungry while the cursor image
			// loads.
			_petController.PlayHungry();
		}

		public override void Begin(PetActionControllerEventHandler returnCallback)
		{
			base.Begin(returnCallback);

			// ActionStart runs only after the cursor texture load finishes. If it fails, the action
			// still starts without the downloaded cursor image.
			_imageService.LoadContentTexture(_interactionInfoData.Cursor.DefaultImage, View.GameObject, OnCursorImageFetchSuccess, OnCursorImageFetchFailed, false);
		}

		/// <summary>
		/// The sprite pivot is Vector2.zero, the bottom-left corner of the texture.
		/// </summary>
		private void OnCursorImageFetchSuccess(Texture2D cursorTexture)
		{
			View.CursorImage.sprite = Sprite.Create(cursorTexture, new Rect(0.0f, 0.0f, cursorTexture.width, cursorTexture.height), Vector2.zero);
			ActionStart();
		}

		private void OnCursorImageFetchFailed(string message)
		{
			Debug.LogFormat("Cursor image for Feed interaction failed to download: {0}", message);
			ActionStart();
		}

		protected override void ActionStart()
		{
			base.ActionStart();
			_currentStateIndex = 0;

			View.Cursor.gameObject.SetActive(true);
			Timing.RunCoroutine(DoInputUpdate(), ROUTINE_TAG);

			View.FoodBowl.gameObject.SetActive(true);
			View.FoodBowl.Play("FoodBowlEnter");
			_audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_BOWL);

			// The forwarder is added once per pour; it is destroyed when the bowl fills, so a
			// later ActionStart adds and subscribes a fresh one.
			if (_foodSpawnerEventForwarder == null)
			{
				_foodSpawnerEventForwarder = View.FoodSpawner.gameObject.AddComponent<ParticleEventForwarder>();
				_foodSpawnerEventForwarder.OnParticleTriggered += OnFoodPelletTriggered;
			}

			// Tweens the pile down to its empty position at the start of pouring.
			UpdateBowl(0.0f);
		}

		protected IEnumerator<float> DoInputUpdate()
		{
			bool foodBowlFull = false;
			_fillAmount = 0.0f;

			Vector3 previousPointerPosition = GetInputPosition();
			Vector3 previousPointerDirection = Vector3.zero;

			// The bag's particle system is played with emission off, so nothing falls until the
			// bag is fully tipped.
			ParticleSystem feedBagParticles = View.Cursor.GetComponentInChildren<ParticleSystem>();
			ParticleSystem.EmissionModule em = feedBagParticles.emission;

			feedBagParticles.Play();
			em.enabled = false;

			while (!foodBowlFull)
			{
				Vector3 pointerPos = GetInputPosition();
				View.Cursor.position = _mainCamera.ScreenToWorldPoint(pointerPos);

				Vector3 curDirection = previousPointerPosition - pointerPos;

				float maxBagDistance = 270f;
				float bagRotateThreshold = 5f;
				float finalBagRotation = 250f;

				Vector3 bagBowlDif = View.Cursor.position - View.FoodBowl.transform.position;
				bool canPour = false;
				// Pouring is allowed only while the cursor is within 270 units horizontally of the
				// bowl and above it.
				if (Mathf.Abs(bagBowlDif.x) <= maxBagDistance && bagBowlDif.y > 0)
				{
					canPour = true;
				}

				float currentRot = View.Cursor.localRotation.eulerAngles.z;

				if (canPour)
				{
					// The rotation tween starts only while the bag is nearly upright (under 5
					// degrees), so it is not restarted every frame while turning.
					if (currentRot < bagRotateThreshold)
					{
						View.Cursor.DOLocalRotate(new Vector3(0.0f, 0.0f, finalBagRotation), 0.5f, RotateMode.Fast);
					}
				}
				else
				{
					if (!Mathf.Approximately(currentRot, 0.0f))
					{
						View.Cursor.DOLocalRotate(new Vector3(0.0f, 0.0f, 0.0f), 0.5f, RotateMode.Fast);
					}
				}
					
				// Emission and the food sound switch on only once the rotation reaches 250
				// degrees, meaning the tween has finished; any other angle turns them off.
				if (Mathf.Approximately(currentRot, finalBagRotation))
				{
					if (!em.enabled)
					{
						em.enabled = true;

						_audioService.PlaySoundById(_constants.SFX_FOOD);
					}
				}
				else
				{
					if (em.enabled)
					{
						em.enabled = false;
						_audioService.StopSoundById(_constants.SFX_FOOD);
					}
				}

				// _fillAmount is raised by OnFoodPelletTriggered, not here; this line only moves
				// the pile to match.
				UpdateBowl(_fillAmount);

				if (_fillAmount >= 1.0f)
				{
					foodBowlFull = true;
					_audioService.StopSoundById(_constants.SFX_FOOD);
				}

				previousPointerPosition = pointerPos;
				previousPointerDirection = curDirection;

				// Yields one frame to the MEC Timing scheduler.
				yield return 0.0f;
			}

			// Unsubscribes before the response so no more pellets add to the fill while the pet
			// eats.
			if (_foodSpawnerEventForwarder != null)
			{
				_foodSpawnerEventForwarder.OnParticleTriggered -= OnFoodPelletTriggered;
				Object.Destroy(_foodSpawnerEventForwarder);
				_foodSpawnerEventForwarder = null;
			}

			StartPetResponse();
		}

		protected IEnumerator<float> FoodBowlUpdate()
		{
			while (petEating)
			{
				// Draining uses the same rate as filling; UpdateBowl clamps, so a value below 0
				// shows as empty.
				_fillAmount -= _fillIncrement * Time.deltaTime;
				UpdateBowl(_fillAmount);

				yield return 0.0f;
			}
		}

		private bool CheckForShake(Vector3 previousDirection, Vector3 currentDirection)
		{
			bool result = false;
			if (Mathf.Sign(currentDirection.y) != Mathf.Sign(previousDirection.y) && previousDirection.y != 0)
			{
				result = true;
			}

			return result;
		}

		private void UpdateBowl(float amount, bool immediate = false)
		{
			amount = Mathf.Clamp01(amount);

			// Maps amount 0 to the start Y and 1 to the end Y; with start -100 and end 0, amount
			// 0.5 gives -50.
			float newY = _foodEndY - (_foodEndY - _foodStartY) * (1.0f - amount);

			if (immediate)
			{
				// Stops any running move tween so it cannot override the position set directly.
				View.FoodPile.DOKill();
				Vector3 pos = View.FoodPile.rectTransform.localPosition;
				View.FoodPile.rectTransform.localPosition = new Vector3(pos.x, newY, pos.z);
			}
			else
			{
				View.FoodPile.rectTransform.DOLocalMoveY(newY, 0.5f);
			}
		}

		private void OnFoodPelletTriggered()
		{
			// Each callback that finds entering particles adds 0.2 × deltaTime once, whatever
			// their count; at deltaTime 0.02 it takes 250 such callbacks to reach 1.
			var foodSpawnerParticle = _foodSpawnerEventForwarder.GetComponent<ParticleSystem>();
			int numParticlesInside = foodSpawnerParticle.GetTriggerParticles(ParticleSystemTriggerEventType.Enter, _enter);
			if (numParticlesInside > 0)
			{
				_fillAmount += _fillIncrement * Time.deltaTime;
			}

			for (int i = 0; i < numParticlesInside; i++)
			{
				ParticleSystem.Particle p = _enter[i];
				// Particles that reached the bowl get a negative lifetime so the system removes
				// them, and they cannot count twice.
				p.remainingLifetime = -1f;
				_enter[i] = p;
			}

			foodSpawnerParticle.SetTriggerParticles(ParticleSystemTriggerEventType.Enter, _enter);
		}

		protected virtual void StartPetResponse()
		{
			_currentStateIndex++;

			View.Cursor.gameObject.SetActive(false);
			EatFood();
			// Set after EatFood so the drain started by the "start" animation event begins from a
			// full bowl.
			_fillAmount = 1.0f;
		}

		private void EatFood()
		{
			_petController.PlayEating(OnPetEatLoopComplete, OnPetAnimationEvent);
		}

		private void OnPetEatLoopComplete()
		{
			float foodPileAlpha = View.FoodPile.color.a;
			// Uses the pile's alpha minus 0.6 as the fill level; with alpha 1 this gives 0.4.
			UpdateBowl(foodPileAlpha - 0.6f);

			EndPetResponse();
		}

		protected virtual void EndPetResponse()
		{
			View.FoodBowl.Play("FoodBowlExit");
			Timing.RunCoroutine(HideBowl(), ROUTINE_TAG);
		}

		protected IEnumerator<float> HideBowl()
		{
			// Waits one second for the exit animation before snapping the pile to full and hiding
			// the bowl.
			yield return Timing.WaitForSeconds(1.0f);
			UpdateBowl(1.0f, true);

			View.FoodBowl.gameObject.SetActive(false);

			StartPetReaction();
		}

		protected virtual void StartPetReaction()
		{
			EndPetReaction();
		}

		protected virtual void EndPetReaction()
		{
			ActionComplete();
		}

		protected virtual void OnPetAnimationEvent(string eventString)
		{
			// Event strings come from the eating animation; "start" and "stop" bracket the drain,
			// and other strings are ignored.
			switch (eventString)
			{
				case "start":
					petEating = true;
					Timing.RunCoroutine(FoodBowlUpdate(), ROUTINE_TAG);
					_audioService.PlayCommonNonPreloadedSoundById(_constants.API_INTERACTION_TYPE_FEED);
					break;
				case "stop":
					_audioService.StopSoundById(_constants.API_INTERACTION_TYPE_FEED);
					petEating = false;
					break;
				case "satisfied":
					_audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_SATISFIED);
					break;
			}
		}

		public override void CleanUp()
		{
			// Restores the pile to its full position, since draining and tweens may have moved it.
			View.FoodPile.transform.localPosition = new Vector3(View.FoodPile.transform.localPosition.x, _foodEndY, View.FoodPile.transform.localPosition.z);
			base.CleanUp();
			if (_foodSpawnerEventForwarder != null)
			{
				_foodSpawnerEventForwarder.OnParticleTriggered -= OnFoodPelletTriggered;
				Object.Destroy(_foodSpawnerEventForwarder);
				_foodSpawnerEventForwarder = null;
			}
		}
	}
}
