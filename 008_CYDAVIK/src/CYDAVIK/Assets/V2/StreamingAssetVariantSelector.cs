/*
 * Lazy singleton: the private constructor makes the instance property the only way to get an
 * object, and the first read of that property creates it.
 */
using CYDAVIK.DalneTia.UserData;
using UnityEngine;


namespace CYDAVIK.Assets.V2 
{
    public class StreamingAssetVariantSelector
    {
        private static StreamingAssetVariantSelector m_instance;

        public static StreamingAssetVariantSelector instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new StreamingAssetVariantSelector();

                return m_instance;
            }
        }


        private StreamingAssetVariantSelector()
        {
        }

    }
}
