/*
 * Runs the water interaction: the player aims a hose at a bowl, collisions from its water
 * particles fill the bowl, and once it is full the pet drinks. Fill level is tracked in
 * _waterFillAmount from 0 to 1 and shown by moving the Water rect's local Y. From that point the
 * chain is driven by callbacks: pet animation events start and stop draining, the drink-loop
 * callback sends the bowl out, and HideBowl leads into the reaction hooks and finally
 * ActionComplete.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using DG.Tweening;
using MovementEffects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interactions
{
  public class PetActionWaterController : PetActionController<IPetActionWaterView>, IPetActionWaterController
  {
    private const string AUDIO_BURP = "burp";
    private const string AUDIO_DRINKING = "drink";

    /// <summary>
    /// Fill rate per second, used both for each collision while filling and for draining while
    /// drinking.
    /// </summary>
    protected const float _fillIncrement = 0.2f;

    [Inject]
    protected IPetParkConstants _constants;

    protected Camera _mainCamera;

    private VerletRope _hoseRope;
    private float _waterFillAmount;
    private float _waterEndY;
    private float _waterStartY;
    private bool _petDrinking;
    private ParticleEventForwarder _waterBowlCollisionDetector;

    protected override string ROUTINE_TAG { get { return "waterActionController"; } }
    protected override string ANALYTICS_ACTION_TYPE { get { return _constants.ANALYTICS_ACTION_TYPE_WATER; } }
    protected override string API_INTERACTION_TYPE { get { return _constants.API_INTERACTION_TYPE_WATER; } }
    protected override string INTERACTION_TYPE { get { return _constants.INTERACTION_TYPE_WATER; } }

    /// <summary>
    /// Full water sits at the authored local Y, and empty sits one third of the rect's height
    /// lower. For example, a Y of 0 with a height of 90 gives -30.
    /// </summary>
    protected override void Setup()
    {
      _mainCamera = Camera.main;
      _waterEndY = View.Water.transform.localPosition.y;
      _waterStartY = _waterEndY - (View.Water.sizeDelta.y / 3);
      _petController.PlayThirsty();
    }
    
    public override void Begin(PetActionControllerEventHandler returnCallback)
    {
      base.Begin(returnCallback);
      ActionStart();
    }
    
    protected override void ActionStart()
    {
      base.ActionStart();
      View.Cursor.gameObject.SetActive(true);
      
      SetupBowl();
      Timing.RunCoroutine(DoInputUpdate(), ROUTINE_TAG);
    }

    /// <summary>
    /// Fill loop: the cursor tracks the pointer, and the loop ends once collisions have pushed the
    /// fill to 1, clamping any overshoot. Afterwards it detaches the collision listener, removes
    /// the hose and hands control to the pet response.
    /// </summary>
    protected IEnumerator<float> DoInputUpdate()
    {
      bool waterBowlFull = false;
      _waterFillAmount = 0;

      var cursor = View.Cursor;
      var hoseAttachPointB = View.HoseAttachPointB;
      var hoseAttachPosition = hoseAttachPointB.position;
      
      // Places the hose end at the cursor's depth so the rope lies in a single plane.
      hoseAttachPointB.position = new Vector3(hoseAttachPosition.x, hoseAttachPosition.y, cursor.position.z);

      CreateHose();

      _audioService.PlaySoundById(_constants.SFX_HOSE);

      while (!waterBowlFull)
      {
        Vector3 pointerPos = GetInputPosition();
        Vector3 worldPos = _mainCamera.ScreenToWorldPoint(pointerPos);

        cursor.position = new Vector3(worldPos.x, worldPos.y, cursor.position.z);
               
        if (_waterFillAmount >= 1)
        {
          _waterFillAmount = 1;
          waterBowlFull = true;
        }
        
        // Runs every frame, so the water level tweens toward the current fill even without new
        // collisions.
        UpdateBowl(_waterFillAmount);
        yield return 0;
      }

      // Unsubscribing here stops later collisions from changing the fill while the pet drinks.
      if (_waterBowlCollisionDetector != null)
      {
        _waterBowlCollisionDetector.OnParticleCollided -= OnWaterParticleCollided;
        Object.Destroy(_waterBowlCollisionDetector);
        _waterBowlCollisionDetector = null;
      }

      View.Cursor.gameObject.SetActive(false);
      RemoveHose();
      _audioService.StopSoundById(_constants.SFX_HOSE);
      
      StartPetResponse();
    }
    
    /// <summary>
    /// Drains at 0.2 per second while the pet is drinking, so a full bowl empties in 5 seconds; it
    /// stops on the frame after "stop" clears _petDrinking.
    /// </summary>
    protected IEnumerator<float> FoodBowlUpdate()
    {
      while (_petDrinking == true)
      {
        _waterFillAmount -= (_fillIncrement*Time.deltaTime);
        UpdateBowl(_waterFillAmount);

        yield return 0;
      }
    }
    
    /// <summary>
    /// Snaps the water to empty, then shows the bowl with its enter animation. The collision
    /// forwarder is added and subscribed only if none exists, which avoids duplicate handlers.
    /// </summary>
    private void SetupBowl()
    {
      UpdateBowl(0,true);
      View.WaterBowl.gameObject.SetActive(true);
      View.WaterBowl.Play("WaterBowlEnter");
      _audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_BOWL,null);
      if (_waterBowlCollisionDetector == null)
      {
        _waterBowlCollisionDetector = View.WaterDetector.gameObject.AddComponent<ParticleEventForwarder>();
        _waterBowlCollisionDetector.OnParticleCollided += OnWaterParticleCollided;
      }
    }
      
    private void CreateHose()
    {
      var hoseAttach = View.HoseAttachPointB;
            
      hoseAttach.gameObject.SetActive(true);

      var count = 30;
      _hoseRope = hoseAttach.gameObject.AddComponent<VerletRope>();
      _hoseRope.RopeThickness = 16f;
      _hoseRope.Dampen = 0.85f;
      _hoseRope.Gravity = 100f;
      _hoseRope.Initialize(View.HoseAttachPointA, View.HoseAttachPointB, count);
      _hoseRope.SetPointsMass(1, 6, 200f);
      _hoseRope.RopeLength = 200f;
    }

    private void RemoveHose()
    {
      var hoseAttach = View.HoseAttachPointB;
      hoseAttach.gameObject.SetActive(false);
      Object.Destroy(_hoseRope);
      _hoseRope = null;
    }

    /// <summary>
    /// Maps a clamped 0 to 1 fill onto a Y between start and end. With end 0 and start -30, an
    /// amount of 0.5 gives 0 - 30 * 0.5 = -15. The immediate path kills running tweens before
    /// setting the position so that no tween can overwrite it; otherwise the water tweens to the
    /// target over 0.5 seconds.
    /// </summary>
    private void UpdateBowl(float amount, bool immediate = false)
    {
      amount = Mathf.Clamp(amount, 0, 1f);
      var p = _waterEndY - ((_waterEndY - _waterStartY) * (1f - amount));
      if (immediate)
      {
        View.Water.DOKill();
        var localP = View.Water.localPosition;
        View.Water.localPosition = new Vector3(localP.x, p, localP.z);
      }
      else
      {
        View.Water.DOLocalMoveY(p, 0.5f);
      }
    }

    /// <summary>
    /// Each collision adds a delta-time-scaled step, so at about 60 fps roughly 300 collisions fill
    /// the bowl.
    /// </summary>
    private void OnWaterParticleCollided(GameObject particleSystem)
    {
      _waterFillAmount += _fillIncrement*Time.deltaTime;
    }
    
    protected virtual void StartPetResponse()
    {
      //Disable the cursor
      View.Cursor.gameObject.SetActive(false);
      DrinkWater();
      // Resetting to full after the drinking animation starts gives FoodBowlUpdate a full bowl to
      // drain.
      _waterFillAmount = 1f;
    }

    private void DrinkWater()
    {
      _petController.PlayDrinking(OnPetDrinkLoopComplete, OnPetAnimationEvent);
    }

    /// <summary>
    /// Called when the drink loop finishes; it empties the bowl value and starts the exit sequence.
    /// </summary>
    private void OnPetDrinkLoopComplete()
    {
      _waterFillAmount = 0;
      EndPetResponse();
    }

    protected virtual void EndPetResponse()
    {
      View.WaterBowl.Play("WaterBowlExit");
      Timing.RunCoroutine(HideBowl(), ROUTINE_TAG);
    }
    
    /// <summary>
    /// Waits one second for the exit animation, then snaps the water back to full before hiding the
    /// bowl.
    /// </summary>
    protected IEnumerator<float> HideBowl()
    {
      yield return Timing.WaitForSeconds(1f);
      UpdateBowl(1,true);
      View.WaterBowl.gameObject.SetActive(false);
      StartPetReaction();
    }
    
    /// <summary>
    /// Reaction and end steps are virtual hooks; by default they go straight to ActionComplete.
    /// </summary>
    protected virtual void StartPetReaction()
    {
      EndPetReaction();
    }

    protected virtual void EndPetReaction()
    {
      ActionComplete();
    }
    
    /// <summary>
    /// Animation events from the pet: "start" begins draining and the drinking sound, "stop" ends
    /// both, and "satisfied" plays a sound. Any other string is ignored.
    /// </summary>
    protected virtual void OnPetAnimationEvent(string eventString)
    {
      switch(eventString)
      {
        case "start":
          _petDrinking = true;
          Timing.RunCoroutine(FoodBowlUpdate(),ROUTINE_TAG);
          _audioService.PlayCommonNonPreloadedSoundById(_constants.API_INTERACTION_TYPE_WATER,null);
          break;
        case "stop":
          _audioService.StopSoundById(_constants.API_INTERACTION_TYPE_WATER);
          _petDrinking = false;
          break;
        case "satisfied":
          _audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_SATISFIED,null);
          break;
      }
    }

    /// <summary>
    /// Restores the water to its full Y and releases the collision forwarder if the action ended
    /// before the fill loop removed it.
    /// </summary>
    public override void CleanUp()
    {
      View.Water.transform.localPosition = new Vector3(View.Water.transform.localPosition.x, _waterEndY, View.Water.transform.localPosition.z);
      base.CleanUp();
      if (_waterBowlCollisionDetector != null)
      {
        _waterBowlCollisionDetector.OnParticleCollided -= OnWaterParticleCollided;
        Object.Destroy(_waterBowlCollisionDetector);
        _waterBowlCollisionDetector = null;
      }
    }
  }
}
