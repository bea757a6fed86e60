/*
 * Splits one colon-separated point string and reads integer fields from it on demand. The fields
 * are x at index 0, y at index 1 and piece id at index 3. For example, "12:34" gives m_X 12 and
 * m_Y 34.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class DotsInfo
    {
        #region "string decoding"
        private string[] idXY;

        #endregion

        public DotsInfo(){}

        /// <summary>
        /// With a null input, idXY stays null, so every property returns -1.
        /// </summary>
        public DotsInfo(string inputIdXY)
        {
            if(inputIdXY != null)
            {
                idXY = inputIdXY.Split(':');
            }
        }

        public int m_pieceId
        {
            get
            {
                if (idXY != null && idXY.Length > 1)
                {
                    return System.Convert.ToInt16(idXY[3]);
                }
                else
                {
                    return -1;
                }
            }
        }

        public int m_X
        {
            get
            {
                if (idXY != null && idXY.Length > 1)
                {
                    // Convert.ToInt16 throws when the text is not a number or lies outside -32768
                    // to 32767.
                    return System.Convert.ToInt16(idXY[0]);
                }
                else
                {
                    // This branch is reached when the input was null or had no colon.
                    return -1;
                }
            }
        }

        public int m_Y
        {
            get
            {
                if (idXY != null && idXY.Length > 1)
                {
                    return System.Convert.ToInt16(idXY[1]);
                }
                else
                {
                    return -1;
                }
            }
        }

    }
}
