/*
 * A puzzle-specific subtype of EndActivityPayload that adds no members.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class EndPuzzleActivityPayload : EndActivityPayload
    {
    }
}
