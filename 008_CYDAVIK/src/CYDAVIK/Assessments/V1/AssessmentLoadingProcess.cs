/*
 * Adds no members; an instance only supplies an ILoadingProcess identity.
 */
namespace CYDAVIK.Assessments.V1
{
    public class AssessmentLoadingProcess : ILoadingProcess
    {
    }
}
