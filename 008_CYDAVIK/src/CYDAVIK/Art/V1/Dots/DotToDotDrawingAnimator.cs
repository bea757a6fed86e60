/*
 * Moves this object along a drawing animation and mirrors each step into the dot-to-dot drawing
 * controller as a stroke in texture coordinates. A PlayDrawingAnimationOC stores the animation
 * data, marks it playing and starts a stroke at its start position. Update advances the base
 * animation every frame, and the SetPosition and OnAnimationEnd overrides place this object over
 * the board and extend or finish the stroke. Difficulty changes and command-queue resets interrupt
 * the animation, which stops playback and clears the drawing surface. Start must resolve the
 * controller, view builder and scaler before any command uses them.
 */
namespace CYDAVIK.Art.V1.Dots {
  using Core.V1.Doodle;
	using Core.V1.Frameworks.MonoMVC;
	using UnityEngine;

	public class DotToDotDrawingAnimator : ProceduralAnimator, IMonoListener<PlayDrawingAnimationOC>,
		IMonoListener<SetLevelDifficultyOC>, IMonoListener<ResetCommandQueueOC> {
		private const string SCALE_OBJECT_NAME = "LocalScaleParentObject";
		
		private DotToDotDrawingController m_drawController;
		private DotToDotViewBuilder m_ddViewBuilder;
		private RectTransform m_scalerTransform;

		private void Awake() {
			m_myTransform = transform;
		}

		private void Start() {
			m_drawController = View.instance.GetComponentInChildren<DrawingController>() as DotToDotDrawingController;
			m_ddViewBuilder = View.instance.GetComponentInChildren<ViewBuilder>() as DotToDotViewBuilder;
			// Found by object name, so an object called LocalScaleParentObject with a
			// RectTransform must exist in the scene when Start runs.
			m_scalerTransform = GameObject.Find(SCALE_OBJECT_NAME).gameObject.transform.GetComponent<RectTransform>();
		}

		private void Update() {
			UpdateAnimation();
		}

		public float HandleOC(SetLevelDifficultyOC command) {
			Interrupt();
			
			return 0;
		}

		public float HandleOC(ResetCommandQueueOC command) {
			Interrupt();
			
			return 0;
		}

		public float HandleOC(PlayDrawingAnimationOC command) {
			// The start time is recorded before the stroke begins so that the base animation
			// measures progress from this command.
			timeWhenAnimationStart = Time.time;
			isPlaying = true;
			currentAnimationData = command.animationData;
			
			Vector3 startPos = currentAnimationData.GetStartPosition();
			m_drawController.StartDrawInTextureCoord(startPos);
			
			return 0;
		}

		public override void SetPosition(Vector3 posInTexture) {
			// Texture positions have their origin at the bottom-left, and local positions are
			// relative to the surface center. For an 800x600 drawing, the texture point (500, 300)
			// becomes (100, 0).
			var posCenter = new Vector3(m_drawController.width / 2, m_drawController.height / 2, 0);
			
			// When the board is scaled, the offset is multiplied by the scale and moved by the
			// scaler's anchored position. With scale 2 and anchor (20, 0, 0), the offset (100, 0)
			// becomes (220, 0, 0).
			if (m_drawController.scaleFactor != 1 && m_ddViewBuilder.isScalingNeeded) {
				m_myTransform.localPosition = ((posInTexture - posCenter) * m_drawController.scaleFactor) + m_scalerTransform.anchoredPosition3D;
			} else {
				m_myTransform.localPosition = posInTexture - posCenter;
			}
			
			// The marker is placed first, and then the stroke is extended to the same texture
			// point.
			m_drawController.DragDrawInTextureCoord(posInTexture);
		}

		/// <summary>
		/// Places the marker with the same mapping as SetPosition, then ends the stroke instead of
		/// extending it.
		/// </summary>
		protected override void OnAnimationEnd(Vector3 texPos) {
			var posCenter = new Vector3(m_drawController.width / 2, m_drawController.height / 2, 0);
			
			if (m_drawController.scaleFactor != 1 && m_ddViewBuilder.isScalingNeeded) {
				m_myTransform.localPosition = ((texPos - posCenter) * m_drawController.scaleFactor) + m_scalerTransform.anchoredPosition3D;
			} else {
				m_myTransform.localPosition = texPos - posCenter;
			}
			
			m_drawController.EndDrawInTextureCoord(texPos);
		}

		/// <summary>
		/// Clearing the surface removes any partly drawn stroke left by the stopped animation.
		/// </summary>
		protected override void OnInterrupt() {
			isPlaying = false;
			m_drawController.ClearDrawingSurface();
		}
	}
}
