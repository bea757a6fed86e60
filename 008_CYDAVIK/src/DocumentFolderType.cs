/// <summary>
/// Folder locations for documents. STREAMING_ASSETS is 0, so it is the default value.
/// </summary>
public enum DocumentFolderType
{
	STREAMING_ASSETS = 0,
	PERSISTENT_DATA = 1,
	WEB_SERVER = 2,
	DATA = 3,
}
