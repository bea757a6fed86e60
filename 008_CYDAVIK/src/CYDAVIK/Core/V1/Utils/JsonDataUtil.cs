/*
 * Reads typed values from a LitJson object by key and returns the caller's default whenever the
 * lookup or the conversion throws, so missing keys and mismatched types never surface as
 * exceptions.
 */
using UnityEngine;
using LitJson;

namespace CYDAVIK.Core.V1.Utils
{
	public class JsonDataUtil
	{
		public static string StringGet (JsonData aJsonData, string aKey, string aValueDefault)
		{
			string vValue = aValueDefault;

			try
			{
				vValue = (string)aJsonData [aKey];
			}
			catch (System.Exception)
			{
			}

			return vValue;
		}

		public static int IntGet (JsonData aJsonData, string aKey, int aValueDefault)
		{
			int vValue = aValueDefault;

			try
			{
				// The explicit conversion throws unless the stored value is an int, and the
				// default then survives.
				vValue = (int)aJsonData [aKey];
			}
			catch (System.Exception)
			{
			}

			return vValue;
		}

		public static float FloatGet (JsonData aJsonData, string aKey, float aValueDefault)
		{
			float vValue = aValueDefault;

			try
			{
				// Values stored as long or double convert; any other type throws and the
				// default is returned.
				JsonData vData = aJsonData [aKey];
				vValue = vData.IsDouble ? (float)(double)vData : (float)(long)vData;
			}
			catch (System.Exception)
			{
			}

			return vValue;
		}
	}
}
