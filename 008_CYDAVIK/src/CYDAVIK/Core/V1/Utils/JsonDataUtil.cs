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
				// Any missing key or wrong type is swallowed and the default is returned.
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
				vValue = (int)aJsonData [aKey];
			}
			catch (System.Exception)
			{
			}

			return (int)vValue;
		}

		public static float FloatGet (JsonData aJsonData, string aKey, float aValueDefault)
		{
			float vValue = aValueDefault;

			try
			{
				// Only values stored as long convert; a value stored as double throws and the
				// default is returned.
				vValue = (float)(long)aJsonData [aKey];
			}
			catch (System.Exception)
			{
			}

			return vValue;
		}
	}
}
