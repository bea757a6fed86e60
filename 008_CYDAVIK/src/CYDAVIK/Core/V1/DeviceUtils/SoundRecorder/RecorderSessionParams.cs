using Json = Newtonsoft.Json;

namespace CYDAVIK.Core.V1.DeviceUtils.SoundRecorder
{
    /*! \class RecorderSessionParams 
        \brief Container class for recorders session parameters.

        Session parameters define a number of properties for a user session of recording takes.
        This class allows easily to change path to a folder that is created for a specific user,
        automatically seting names to those takes and also define a number of takes per session or per file
        \see RecorderController
    */
    public class RecorderSessionParams 
    {
        public RecorderSessionParams()
        {
        }

        #region Getters/Setters
        /// <summary>
        /// 0 means use the recorder's own maximum when takes are first allocated.
        /// </summary>
        public int maxNumOfTakes { get; set; }
        public string saveLocation { get; set; }
		public string currentSessionName { get; set; }
        public bool autoAssignNames { get; set; }
        public string currentTakeName { get; set; }
        public int lastTakeIndex { get; private set; }

        int m_nextTakeIndex;

		public int nextTakeIndex
		{
			get
			{
				// Reading this property has side effects: it records the previous counter in
				// lastTakeIndex and advances, so the first read returns 1, not 0, and each read
				// consumes an index.
				lastTakeIndex = m_nextTakeIndex;
				m_nextTakeIndex++;
				return m_nextTakeIndex; 
			}
		}
        public TakesOverloadBehaviour overloadBehavior { get; set; }

		#endregion

		#region Properties
		/// <summary>
		/// Ring of takes; the newest take sits at the last slot and older ones shift toward index
		/// 0.
		/// </summary>
		public RecorderTake[] takes;
        #endregion
	}
}
