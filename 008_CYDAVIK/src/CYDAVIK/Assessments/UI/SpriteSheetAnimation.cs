/*
 * Cycles an Image through a sprite array at a fixed frame rate. Start derives seconds-per-frame
 * from _fps and parks the next-frame time at float.MaxValue, so Update does nothing until Play
 * sets it to the current time. Pause parks it again, and JumpToIndex shows one sprite without
 * moving the playback position.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Assessments.V1;

namespace CYDAVIK.Assessments.UI
{
	public class SpriteSheetAnimation : MonoBehaviour {

		#region Variables

        // Image object associated with our Animation
		[SerializeField]
		private Image _image;

        public Image Image 
        {
            set { _image = value; } 
            get { return _image; }
        }

        [SerializeField]
        private bool _playOnLoad;

        [SerializeField]
        private float _fps;

        private float _spf;

        [SerializeField]
        private Sprite[] _sprites;

        private float _timeNextFrame;
        private int _currentFrame;

		#endregion

		#region API

		// Use this for initialization
		void Start () 
		{
            this._spf = 1f / this._fps;

            // float.MaxValue is the paused state: Update's time check can never pass it.
            this._timeNextFrame = float.MaxValue;

            if (!HaveValidData()) 
            {
                return;
            }

            if (_playOnLoad) {
                Play ();
            }
        }

        public void SetSprites(Sprite[] sprites)
        {
            this._sprites = sprites;
        }

        public void Play()
        {
            if (!HaveValidData())
            {
                return;
            }

            // Update compares with a strict greater-than, so the first later Update after Play
            // advances a frame.
            this._timeNextFrame = Time.time;
        }

        public void Pause()
        {
            this._timeNextFrame = float.MaxValue;
        }

        public void JumpToIndex(int index)
        {
            // Only the image changes here; _currentFrame stays put, so playback resumes from where
            // it was.
            if (index >= this._sprites.Length || index < 0)
            {
                CYDAVIKLog.Log(AssessmentLogCat.Generic, "Invalid Index for Sprite Sheet Animation");
                return;
            }

            this._image.sprite = this._sprites[index];
        }

        private bool HaveValidData ()
        {
            if (this._image == null)
            {                
                CYDAVIKLog.LogWarning("Missing Image for SpriteSheetAnimation");
                return false;
            }

            if (this._sprites == null)
            {                
                CYDAVIKLog.LogWarning("Missing Sprites for SpriteSheetAnimation");
                return false;
            }

            return true;
        }

		void Update () 
		{
			if (Time.time > this._timeNextFrame && this._sprites.Length > 0) 
			{
				// The modulo wraps playback: with 4 sprites, frame 3 goes to 0. Frame 0 is shown
				// only after a wrap, since the first advance goes from 0 to 1.
				this._currentFrame = (_currentFrame + 1) % _sprites.Length;
				this._image.sprite = this._sprites[_currentFrame];

				// The deadline moves on from its old value rather than from the current time, so
				// after a stall it advances one frame per Update until it catches up.
				this._timeNextFrame += this._spf;
			}
		}
		#endregion
	}
}
