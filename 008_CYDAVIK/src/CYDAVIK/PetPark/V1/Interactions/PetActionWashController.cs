/*
 * Runs the two-phase wash interaction: the player scrubs the pet with a soap cursor until enough
 * bubbles exist, then rinses them off with a hose cursor. Setup makes the pet look dirty, Begin
 * starts the scrub coroutine, and the scrub coroutine launches the rinse coroutine when it
 * finishes. Bubble particles are read into a shared buffer, edited, and written back each frame:
 * while scrubbing they are held on the pet's body, and while rinsing they expire when they fall
 * inside the water triangle. When no bubbles remain, the hose and cursors are torn down and
 * ActionComplete is called.
 */
using System.Collections.Generic;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.KrakenIoc.Core.V1;
using UnityEngine;
using MovementEffects;

namespace CYDAVIK.PetPark.V1.Interactions
{
  public class PetActionWashController : PetActionController<IPetActionWashView>, IPetActionWashController
  {
    delegate void ParticleIteratorDelegate(ref ParticleSystem.Particle particleRef);

    /// <summary>
    /// Injected constants that supply the analytics, API and interaction type ids and the sound
    /// ids.
    /// </summary>
    [Inject]
    protected IPetParkConstants _constants;

    private Camera _mainCamera;
    private VerletRope _hoseRope;

    /// <summary>
    /// Reused particle buffer shared by ContainBubbleParticles and RinseParticles; it is grown by
    /// CheckParticleBuffer and never shrunk.
    /// </summary>
    private ParticleSystem.Particle[] _bubbleParticles;

    /// <summary>
    /// Becomes the bubble system's maxParticles, and reaching it is what ends the scrubbing phase.
    /// </summary>
    private const int MAX_PARTICLE_COUNT = 200;

    /// <summary>
    /// CreateHose uses this value both as the rope length and as the mass value passed to
    /// SetPointsMass.
    /// </summary>
    private const float RINSE_THRESHOLD = 200f;

    /// <summary>
    /// Squared-speed limit: a bubble at or below it is frozen in place rather than steered.
    /// </summary>
    private const float MOVE_THRESHOLD = 0.2f;

    /// <summary>
    /// Every coroutine started here is run under this tag.
    /// </summary>
    protected override string ROUTINE_TAG { get { return "washActionController"; } }
    protected override string ANALYTICS_ACTION_TYPE { get { return _constants.ANALYTICS_ACTION_TYPE_WASH ; } }
    protected override string API_INTERACTION_TYPE { get { return _constants.API_INTERACTION_TYPE_WASH; } }
    protected override string INTERACTION_TYPE { get { return _constants.INTERACTION_TYPE_WASH; } }

    /// <summary>
    /// Caches the main camera for the screen-to-world conversions and puts the pet into its dirty
    /// state before the action begins.
    /// </summary>
    protected override void Setup()
    {
      _mainCamera = Camera.main;
      _petController.PlayDirty();
    }

    /// <summary>
    /// The soap phase starts as soon as the base Begin has run.
    /// </summary>
    public override void Begin(PetActionControllerEventHandler returnCallback)
    {
      base.Begin(returnCallback);
      ActionStart();
    }

    protected override void ActionStart()
    {
      base.ActionStart();
      View.SoapCursor.gameObject.SetActive(true);
      View.SoapCursorImage.gameObject.SetActive(true);
      Timing.RunCoroutine(DoInputUpdate(), ROUTINE_TAG);
    }

    /// <summary>
    /// Scrub loop, run once per frame: the soap cursor follows the pointer, and bubbles are emitted
    /// only on frames where the pointer moved and is over the pet. Each such frame also plays a
    /// bubble sound.
    /// </summary>
    protected IEnumerator<float> DoInputUpdate()
    {
      Vector3 prevPointerPos = GetInputPosition();

      var cursor = View.SoapCursor;
      var soapParticles = View.BubbleParticleSystem;

      var mainParticles = soapParticles.main;
      // Setting the cap to MAX_PARTICLE_COUNT is what lets the loop condition below eventually
      // become false.
      mainParticles.maxParticles = MAX_PARTICLE_COUNT;

      var limitModule = soapParticles.limitVelocityOverLifetime;
      limitModule.dampen = 0.9f;

      soapParticles.Play();
      var em = soapParticles.emission;
      // Play starts the system, but emission is switched off right away so that bubbles appear
      // only while the player is scrubbing.
      em.enabled = false;

      while (soapParticles.particleCount < MAX_PARTICLE_COUNT)
      {
        Vector3 curPointerPos = GetInputPosition();
        Vector3 worldPos = _mainCamera.ScreenToWorldPoint(curPointerPos);
        cursor.position = worldPos;

        Vector3 moved = curPointerPos - prevPointerPos;
        // A still pointer, even one over the pet, turns emission off.
        if (moved.sqrMagnitude > 0)
        {
          bool hit = _petController.HitTest(worldPos);
          if (hit)
          {
            // The int overload excludes the upper bound, so with a total of 3 the id ends in "_0",
            // "_1" or "_2".
            int pitch = UnityEngine.Random.Range(0, _constants.BUBBLE_PITCHES_TOTAL);
            string sfxBubbles = _constants.SFX_BUBBLES + "_" + pitch;

            _audioService.PlaySoundById(sfxBubbles);

            em.enabled = true;
          }
          else
          {
            em.enabled = false;
          }
        }
        else
        {
          em.enabled = false;
        }

        // Runs every frame, moved or not, so bubbles that already exist stay on the pet's body.
        ContainBubbleParticles(soapParticles);

        prevPointerPos = curPointerPos;
        yield return 0f;
      }

      // Emission is left off so the rinse phase starts from a fixed set of bubbles.
      em.enabled = false;
      Timing.RunCoroutine(DoRinse(), ROUTINE_TAG);
    }

    /// <summary>
    /// Rinse loop: the soap image is swapped for the hose cursor, and the surviving bubbles are
    /// made long-lived and motionless. A rope hose is then built, and the loop runs until the water
    /// has expired every bubble.
    /// </summary>
    private IEnumerator<float> DoRinse()
    {
      View.SoapCursorImage.gameObject.SetActive(false);

      var cursor = View.RinseCursor;
      cursor.gameObject.SetActive(true);
      View.RinseCursorImage.gameObject.SetActive(true);

      var soapParticles = View.BubbleParticleSystem;

      // Each bubble gets about 40 to 44 seconds of life, so bubbles persist until they are rinsed
      // away.
      PrepBubbleParticlesForRinse(soapParticles);

      var limitModule = soapParticles.limitVelocityOverLifetime;
      // Removes the velocity damping that the scrub phase set.
      limitModule.dampen = 0f;

      var hoseAttachB = View.RinseHoseAttachPointB;
      var hoseAttachPosition = hoseAttachB.position;
      // Moves the hose end to the cursor's depth so both ends of the rope lie in the same plane.
      hoseAttachB.position = new Vector3(hoseAttachPosition.x, hoseAttachPosition.y, cursor.position.z);

      CreateHose();

      Transform splashPointA = View.RinsePointA;
      Transform splashPointB = View.RinsePointB;

      _audioService.PlaySoundById(_constants.SFX_HOSE);

      // Particles leave only by expiring, either through the 0.5-second cut applied in
      // RinseParticles or through their remaining lifetime running out.
      while (soapParticles.particleCount > 0)
      {
        Vector3 curPointerPos = Input.mousePosition;
        Vector3 worldPos = _mainCamera.ScreenToWorldPoint(Input.mousePosition);

        cursor.position = new Vector3(worldPos.x, worldPos.y, cursor.position.z);

        RinseParticles(soapParticles);

        // Each call sets the splash collider's active state from its own point's hit test.
        CreateSplashIfPointHits(splashPointA.position);
        CreateSplashIfPointHits(splashPointB.position);

        yield return 0f;
      }

      // Returns the objects to their state before the action; the soap image is re-enabled so it
      // shows the next time the soap cursor is turned on.
      View.SplashCollider.SetActive(false);
      View.RinseCursor.gameObject.SetActive(false);
      View.SoapCursor.gameObject.SetActive(false);

      View.SoapCursorImage.gameObject.SetActive(true);

      RemoveHose();

      _audioService.StopSoundById(_constants.SFX_HOSE);

      _petController.DoneWashing();
      ActionComplete();
    }

    /// <summary>
    /// Keeps moving bubbles on the pet by looking one second ahead (position plus velocity). If
    /// that point misses the pet, the velocity is reversed and halved, so (1,0,0) becomes
    /// (-0.5,0,0). Slow bubbles are stopped: (0.3,0,0) has a squared speed of 0.09, which is below
    /// 0.2, so it is zeroed.
    /// </summary>
    private void ContainBubbleParticles(ParticleSystem particleSystem)
    {
      Vector3 zeroVector = Vector3.zero;

      int maxParticles = particleSystem.main.maxParticles;
      CheckParticleBuffer(maxParticles);


      int nParticles = particleSystem.GetParticles(_bubbleParticles);

      for (int i = 0; i < nParticles; i++)
      {
        // Particle is a struct, so this local copy is only read; changes go straight into the
        // array by index.
        var particle = _bubbleParticles[i];
        float sqrMagnitude = particle.velocity.sqrMagnitude;

        if (sqrMagnitude > MOVE_THRESHOLD && sqrMagnitude != 0)
        {
          var nextPos = particle.position + particle.velocity;
          bool hit = _petController.HitTest(nextPos);

          if (!hit)
          {
            var reversedV = particle.velocity * -0.5f;
            _bubbleParticles[i].velocity = reversedV;
          }
        }
        else
        {
          _bubbleParticles[i].velocity = zeroVector;
        }
      }

      // The edits take effect only when the buffer is written back, using the same count that was
      // read.
      particleSystem.SetParticles(_bubbleParticles, nParticles);
    }

    /// <summary>
    /// Reallocates only when the buffer is missing or smaller than needed, so per-frame calls
    /// normally reuse the same array.
    /// </summary>
    private void CheckParticleBuffer(int maxParticles)
    {
      if (_bubbleParticles == null || _bubbleParticles.Length < maxParticles)
      {
        _bubbleParticles = new ParticleSystem.Particle[maxParticles];
      }
    }

    /// <summary>
    /// Uses its own array sized to the current count, then zeroes each velocity and sets a
    /// remaining lifetime of 40 to 44 seconds.
    /// </summary>
    private void PrepBubbleParticlesForRinse(ParticleSystem particleSystem)
    {
      int nParticles = particleSystem.particleCount;
      var particles = new ParticleSystem.Particle[nParticles];
      particleSystem.GetParticles(particles);

      for (int i = 0; i < nParticles; i++)
      {
        particles[i].velocity = Vector3.zero;
        particles[i].remainingLifetime = UnityEngine.Random.Range(40, 45);
      }

      particleSystem.SetParticles(particles, nParticles);
    }

    /// <summary>
    /// Expires bubbles that lie inside the triangle formed by the water emitter position and the
    /// two rinse points. Only z is ignored, because PointInTri takes Vector2 values.
    /// </summary>
    private void RinseParticles(ParticleSystem particleSystem)
    {
      Vector3 zero = View.WaterParticleSystem.transform.position;
      Vector3 a = View.RinsePointA.position;
      Vector3 b = View.RinsePointB.position;

      int maxParticles = particleSystem.main.maxParticles;
      CheckParticleBuffer(maxParticles);

      int nParticles = particleSystem.GetParticles(_bubbleParticles);

      for (int i = 0; i < nParticles; i++)
      {
        var particle = _bubbleParticles[i];

        // The 0.5 check skips bubbles that have already been cut, so each one vanishes 0.5 seconds
        // after it first enters the spray.
        if (particle.remainingLifetime > 0.5f &&
         PointInTri(zero, a, b, particle.position))
        {
          particle.remainingLifetime = 0.5f;
          _bubbleParticles[i] = particle;
        }
      }
      particleSystem.SetParticles(_bubbleParticles, nParticles);
    }

    /// <summary>
    /// Shows the splash collider while the given world point is over the pet and hides it
    /// otherwise.
    /// </summary>
    private void CreateSplashIfPointHits(Vector3 worldPoint)
    {
      bool compare = true;
      bool hit = _petController.HitTest(worldPoint) == compare;

      View.SplashCollider.SetActive(hit);
    }

    /// <summary>
    /// Adds a new VerletRope component to attach point B with 30 points running from A to B;
    /// RemoveHose must run afterwards to destroy it.
    /// </summary>
    private void CreateHose()
    {
      var hoseAttach = View.RinseHoseAttachPointB;
      hoseAttach.gameObject.SetActive(true);

      var count = 30;
      _hoseRope = hoseAttach.gameObject.AddComponent<VerletRope>();
      _hoseRope.RopeThickness = 16f;
      _hoseRope.Dampen = 0.85f;
      _hoseRope.Gravity = 100f;
      _hoseRope.Initialize(View.RinseHoseAttachPointA, View.RinseHoseAttachPointB, count);
      _hoseRope.SetPointsMass(1, 6, RINSE_THRESHOLD);
      _hoseRope.RopeLength = RINSE_THRESHOLD;
    }

    /// <summary>
    /// Hides attach point B and destroys the rope component that CreateHose added.
    /// </summary>
    private void RemoveHose()
    {
      var hoseAttach = View.RinseHoseAttachPointB;
      hoseAttach.gameObject.SetActive(false);
      UnityEngine.Object.Destroy(_hoseRope);
      _hoseRope = null;
    }

    /// <summary>
    /// Barycentric point-in-triangle test with strict inequalities, so points on an edge count as
    /// outside. Example: a=(0,0), b=(1,0), c=(0,1), p=(0.25,0.25) gives u=0.25 and v=0.5, so
    /// u+v=0.75 and the result is true.
    /// </summary>
    private bool PointInTri(Vector2 a, Vector2 b, Vector2 c, Vector2 p)
    {
      //ref: https://stackoverflow.com/questions/2049582/how-to-determine-if-a-point-is-in-a-2d-triangle/2049593#2049593
      var v0 = b - c;
      var v1 = a - c;
      var v2 = p - c;

      float dot00 = Vector2.Dot(v0, v0);
      float dot01 = Vector2.Dot(v0, v1);
      float dot02 = Vector2.Dot(v0, v2);
      float dot11 = Vector2.Dot(v1, v1);
      float dot12 = Vector2.Dot(v1, v2);

      // The denominator is zero when the three corners are collinear.
      float invDenom = 1 / (dot00 * dot11 - dot01 * dot01);

      float u = (dot11 * dot02 - dot01 * dot12) * invDenom;
      float v = (dot00 * dot12 - dot01 * dot02) * invDenom;

      return ((u > 0) && (v > 0) && (u + v < 1));
    }
  } //class
}//namespace
