/*
 * Uses the base homepage button unchanged: every value comes from the serialized asset, and clicks
 * follow the base link-type switch.
 */
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Utils.V2;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ZooButtonBehaviour : StudentHomepageButtonBehaviour
    {
    }
}
