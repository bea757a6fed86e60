namespace CYDAVIK.Core.Bundles.V1B
{
	/// <summary>
	/// Download description of one bundle: name, key, url, cache version and checksum.
	/// </summary>
	public class BundleManifest
	{
		public string name { get; set; }
		public string key { get; set; }
		public string url { get; set; }
		public bool isRequired { get; set; }
		public int storagePriority { get; set; }
		public uint crc { get; set; }
		public int version { get; set; }
	}
}
