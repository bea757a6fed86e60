/*
 * Holds a sound clip's ID, path and load state. The state starts as UNLOADED, the enum's default.
 */
namespace Constellation.Popups.V1
{
	public class PopupSFX 
	{
		public enum LoadState { UNLOADED, LOADED, FAILED }

		public string uniqueID;
		public string pathToClip;
		public LoadState loadState;

		public PopupSFX(string uniqueID, string pathToClip)
		{
			this.uniqueID = uniqueID;
			this.pathToClip = pathToClip;
		}
	}
}
