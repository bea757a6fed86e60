/*
 * Asset info as nested string dictionaries: outer key to inner key-value pairs.
 */
using System.Collections.Generic;

namespace CYDAVIK.LearningPath.V2.Payloads
{
	public interface IAssetPayload
	{
		Dictionary<string, Dictionary<string,string>> ASSET_INFO { get; }
	}
}
