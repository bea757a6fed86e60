/*
 * A page type with no members of its own, so all of its behavior comes from
 * BasePageWithParameters.
 */
using UnityEngine.UI;

using CYDAVIK;
using CYDAVIK.Pages.V1;
using CYDAVIK.Core.Synapse.V1;

public class ToyStoreLandingPage : BasePageWithParameters
{
}
