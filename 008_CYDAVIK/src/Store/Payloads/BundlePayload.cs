/*
 * Wraps the unity_bundle_info map, keyed by SKU, with per-SKU accessors. Only GetSkuHasBundle
 * checks anything; it returns false when the map is null or the key is absent.
 * GetSkuHasStoreBundle requires the key to exist. Every GetSkuBundleStore accessor reads through
 * the store entry and, except the path accessor, its manifest without checks. Callers are expected
 * to test the SKU with both has-methods first.
 */
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Store.Interface;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Store.Payloads.Interface;
using UnityEngine;

namespace Store.Payloads
{
	[System.Serializable]
	public class BundlePayload : Payload, IBundlePayload
	{
		[JsonProperty("unity_bundle_info")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, BundleInfo>>))]
		public Dictionary<string, BundleInfo> m_unityBundleInfo;

		/// <summary>
		/// This is the only accessor here that tolerates a null map or an unknown key.
		/// </summary>
		public bool GetSkuHasBundle(string skuKey)
		{
			bool hasBundle = false;

			if (m_unityBundleInfo != null && m_unityBundleInfo.ContainsKey(skuKey))
			{
				hasBundle = true;
			}

			return hasBundle;
		}

		/// <summary>
		/// An unknown key throws KeyNotFoundException here, so call GetSkuHasBundle first.
		/// </summary>
		public bool GetSkuHasStoreBundle(string skuKey)
		{
			bool hasBundle = false;
			if (m_unityBundleInfo[skuKey].m_store != null)
			{
				hasBundle = true;
			}

			return hasBundle;
		}

		public string GetSkuBundleStorePath(string skuKey)
		{
			// This needs a non-null store entry, which GetSkuHasStoreBundle reports. The manifest
			// is not touched here.
			return m_unityBundleInfo[skuKey].m_store.m_bundlePath;
		}

		public uint GetSkuBundleStoreCrc(string skuKey)
		{
			// The remaining accessors also need a non-null manifest, and nothing in this class
			// checks for one.
			return m_unityBundleInfo[skuKey].m_store.m_manifest.Crc;
		}

		public bool GetSkuBundleStoreIsPermanent(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.isPermanent;
		}

		public bool GetSkuBundleStoreIsRequired(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.IsRequired;
		}

		public string GetSkuBundleStoreKey(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.Key;
		}

		public string[] GetSkuBundleStoreLables(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.labels;
		}

		public string GetSkuBundleStoreName(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.Name;
		}
		
		public int GetSkuBundleStoreStoragePriority(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.StoragePriority;
		}

		public string GetSkuBundleStoreUnityVersion(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.unityVersion;
		}

		public string GetSkuBundleStoreUrl(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.Url;
		}

		public string GetSkuBundleStoreVariance(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.variance;
		}

		public int GetSkuBundleStoreVersion(string skuKey)
		{
			return m_unityBundleInfo[skuKey].m_store.m_manifest.Version;
		}
	}

	/// <summary>
	/// One SKU's bundle entry. Its store variant is read from the store JSON key.
	/// </summary>
	public class BundleInfo
	{
		[JsonProperty("store")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<BundleInfoVairant>))]
		public BundleInfoVairant m_store;
	}

	/// <summary>
	/// A bundle variant: its manifest plus the bundle path, which is read without going through the
	/// manifest.
	/// </summary>
	public class BundleInfoVairant
	{
		[JsonProperty("manifest")]
		[JsonConverter(typeof(ObjectOrEmptyArrayConverter<BundleInfoManifest>))]
		public BundleInfoManifest m_manifest;

		[JsonProperty("bundle_path")]
		public string m_bundlePath { get; set; }
	}

	/// <summary>
	/// Bundle metadata mapped key by key from JSON. Value-type fields keep their defaults (false or
	/// 0) when the key is missing.
	/// </summary>
	public class BundleInfoManifest
	{
		[JsonProperty("Name")]
		public string Name;

		[JsonProperty("Key")]
		public string Key;

		[JsonProperty("Url")]
		public string Url;

		[JsonProperty("IsRequired")]
		public bool IsRequired;

		[JsonProperty("StoragePriority")]
		public int StoragePriority;

		[JsonProperty("Crc")]
		public uint Crc;

		[JsonProperty("Version")]
		public int Version;

		[JsonProperty("PackageType")]
		public CYDAVIK.Bundles.V2.PackageType PackageType;

		[JsonProperty("labels")]
		public string[] labels;

		[JsonProperty("isPermanent")]
		public bool isPermanent;

		[JsonProperty("variance")]
		public string variance;

		[JsonProperty("unityVersion")]
		public string unityVersion;
	}
}
