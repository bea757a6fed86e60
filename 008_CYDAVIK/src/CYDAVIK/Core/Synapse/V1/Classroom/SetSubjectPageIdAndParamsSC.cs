namespace CYDAVIK.Core.Synapse.V1.Classroom
{
    /// <summary>
    /// The subject page to open next: its id and its parameters (a JSON array).
    /// </summary>
    public class SetSubjectPageIdAndParamsSC : SynapseCommand
    {
        public readonly string m_id;
        public readonly string m_params;

        public SetSubjectPageIdAndParamsSC(string id, string parameters)
        {
            m_id = id;
            m_params = parameters;
        }
    }
}
