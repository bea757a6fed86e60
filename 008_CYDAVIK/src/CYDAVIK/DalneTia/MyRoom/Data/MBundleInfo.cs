/*
 * Copies a payload's bundle data into room, store and mask variants, each holding a bundle path
 * and a BundleManifest filled field by field from the payload manifest.
 */
using CYDAVIK.DalneTia.MyRoom.Payloads.V1;
using CYDAVIK.Bundles.V2;

namespace CYDAVIK.DalneTia.MyRoom.Data
{	
	public class MBundleInfo
	{
		public MBundleInfoVariant room;
		public MBundleInfoVariant store;
		public MBundleInfoVariant mask;

		public MBundleInfo(GetInfoUnityBundleInfo bundle_info_payload)
		{
			this.room = new MBundleInfoVariant(bundle_info_payload.m_room);
			this.store = new MBundleInfoVariant(bundle_info_payload.m_store);
			this.mask = new MBundleInfoVariant(bundle_info_payload.m_mask);
		}
		
	}

	public class MBundleInfoVariant
	{
		public string bundlePath;
		public BundleManifest manifest;							// active manifest for this bundle

		public MBundleInfoVariant(GetInfoUnityBundleInfoVariant bundle_info_variant_payload)
		{
			// A null variant leaves both bundlePath and manifest null, so callers must check
			// before using either.
			if (bundle_info_variant_payload == null)
			{
				return;
			}

			bundlePath = bundle_info_variant_payload.m_bundlePath;
			// A manifest is always created here; when the payload has none it stays as newly
			// constructed, with no fields copied and Url not set.
			this.manifest = new BundleManifest();
			if (bundle_info_variant_payload.m_manifest != null)
			{
				this.manifest.Crc = bundle_info_variant_payload.m_manifest.Crc;
				this.manifest.isPermanent = bundle_info_variant_payload.m_manifest.isPermanent;
				this.manifest.IsRequired = bundle_info_variant_payload.m_manifest.IsRequired;
				this.manifest.Key = bundle_info_variant_payload.m_manifest.Key;
				this.manifest.labels = bundle_info_variant_payload.m_manifest.labels;
				this.manifest.Name = bundle_info_variant_payload.m_manifest.Name;
				this.manifest.PackageType = bundle_info_variant_payload.m_manifest.PackageType;
				this.manifest.StoragePriority = bundle_info_variant_payload.m_manifest.StoragePriority;
				this.manifest.unityVersion = bundle_info_variant_payload.m_manifest.unityVersion;
				this.manifest.variance = bundle_info_variant_payload.m_manifest.variance;
				this.manifest.Version = bundle_info_variant_payload.m_manifest.Version;
				// Url comes from the variant's bundle path, not from the payload manifest.
				this.manifest.Url = this.bundlePath;
			}
		}
	}
}
