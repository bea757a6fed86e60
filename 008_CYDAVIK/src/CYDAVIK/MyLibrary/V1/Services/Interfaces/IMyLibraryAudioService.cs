/*
 * Plays rollover audio from a relative path under an APIDomain root, and releases audio by that
 * path.
 */
namespace CYDAVIK.MyLibrary.V1.Services.Interfaces
{
	public interface IMyLibraryAudioService
	{
		void PlayRolloverAudio(string relativePath, APIDomain domain);
		void ReleaseAudio(string relativePath);
	}
}
