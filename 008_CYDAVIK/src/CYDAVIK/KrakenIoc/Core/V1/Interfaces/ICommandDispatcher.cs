using System;

namespace CYDAVIK.KrakenIoc.Core.V1.Interfaces
{
    /// <summary>
    /// Delivers each dispatched command to the listeners added for its type. RemoveListener needs
    /// the same method and target that was added.
    /// </summary>
    public interface ICommandDispatcher
    {
        void Dispatch<T>(T command) where T : ICommand;

        void AddListener<T>(Action<T> listener) where T : ICommand;

        void RemoveListener<T>(Action<T> listener) where T : ICommand;
    }
}
