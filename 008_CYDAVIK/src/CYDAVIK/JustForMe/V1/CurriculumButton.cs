/*
 * An activity button typed on JustForMeActivityPayload that adds nothing to its base.
 */
using CYDAVIK.Pages.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.JustForMe.V1
{
    public class CurriculumButton : BaseActivityButton<JustForMeActivityPayload>
    {
    }
}
