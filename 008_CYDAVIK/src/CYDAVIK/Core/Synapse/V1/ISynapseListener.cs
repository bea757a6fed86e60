/*
 * An obsolete listener for one command type; using it produces a compiler warning that points to
 * the Transmitter listener methods.
 */
namespace CYDAVIK.Core.Synapse.V1
{
  [System.Obsolete("See Transmitter.instance.AddListener<T> && Transmitter.instance.RemoveListener<T>")]
	public interface ISynapseListener<SynapseCommandType> : IListener where SynapseCommandType : SynapseCommand
	{
		void HandleSC(SynapseCommandType command);
	};
}
