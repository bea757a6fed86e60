using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
	/// <summary>
	/// End activity payload specfic to the flash paint activity.
	/// </summary>
    public class EndArtActivityPayload : EndActivityPayload
    {
    }
}
