namespace CYDAVIK.CoroutineServices.V1.Interfaces {
    /// <summary>
    /// Handle of a routine started by an ICoroutineService; passed back to kill it or wait on it.
    /// </summary>
    public interface ICoroutineHandle {
    }
}
