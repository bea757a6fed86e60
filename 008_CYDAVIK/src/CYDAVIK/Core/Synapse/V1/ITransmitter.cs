/*
 * Declares adding and removing typed Action listeners and sending commands, each constrained to
 * SynapseCommand.
 */
using System;

namespace CYDAVIK.Core.Synapse.V1
{
  public interface ITransmitter
  {
    void AddListener<T>(Action<T> callback) where T : SynapseCommand;

    void RemoveListener<T>(Action<T> callback) where T : SynapseCommand;

    void Send<T>(T command) where T : SynapseCommand;
	}
}
