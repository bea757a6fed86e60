/*
 * Two container contracts for offline mode. One is initialized with an icon, readout, and deeplink
 * path, where usesDeeplink defaults to true. The other takes an icon, readout, media paths, and
 * lyric color overrides keyed by int.
 */
using UnityEngine;

public interface IOfflineAppDataContainer
{
	void Init(Texture2D icon, string readout, string deeplinkPath, bool usesDeeplink = true);
	Transform GetActivityParentReference();
	GameObject GetGameObject();
}

public interface IOfflineActivityDataContainer
{
	void Init(Texture2D icon, string readout, string videoPath, string audioPath, string infoPath, System.Collections.Generic.Dictionary<int, int> lyricColorOverrides);
	GameObject GetGameObject();
	CYDAVIK.OfflineExperience.Data.DefaultOfflineActivitiesInfoJson.ActivityInfoContainer GetInfoContainer();
}
