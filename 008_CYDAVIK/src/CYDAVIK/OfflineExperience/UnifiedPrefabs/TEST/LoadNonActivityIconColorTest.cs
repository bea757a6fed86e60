/*
 * Each instance picks the next one-character entry from a static string when it wakes, then has
 * its sibling NonVideoActivityIconLoader refresh its color every frame.
 */
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.OfflineExperience;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience.UnifiedPrefabs.TEST
{
    public class LoadNonActivityIconColorTest : MonoBehaviour
    {
        static string addresses =
            "abcdefghijklmnopqrstuvwxyz"
            ;
        string iconPath;
        NonVideoActivityIconLoader nvail;
        static int index;
        
        private void Awake()
        {
            // The index is static, so all instances share it: each Awake takes the next character,
            // wrapping to zero past the end.
            if (index >= addresses.Length ) index= 0;
            iconPath = addresses[index].ToString();
            index++;

            nvail = GetComponent<NonVideoActivityIconLoader>();
        }

        private void Update()
        {
            nvail.UpdateColor();
        }
    }
}
