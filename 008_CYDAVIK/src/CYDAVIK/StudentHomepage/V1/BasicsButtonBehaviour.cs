/*
 * A homepage button that adds nothing to StudentHomepageButtonBehaviour.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.StudentHomepage.V1
{
    public class BasicsButtonBehaviour : StudentHomepageButtonBehaviour
    {

    }
}
