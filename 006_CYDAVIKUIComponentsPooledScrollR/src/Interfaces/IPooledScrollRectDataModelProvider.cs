namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces {
    /// <summary>
    /// Interface class to supply datamodel (numitems). May be overridden to provide generic data models.
    /// </summary>
    public interface IPooledScrollRectDataModelProvider {
        /// <summary>Number of items in the model</summary>
        int NumItems { get; }

    }

}
