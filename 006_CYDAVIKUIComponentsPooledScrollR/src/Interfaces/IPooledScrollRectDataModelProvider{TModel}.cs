namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces {
    /// <summary>
    /// Interface class to supply datum, generically typed.
    /// </summary>
    public interface IPooledScrollRectDataModelProvider<TModel> : IPooledScrollRectDataModelProvider
        where TModel : IPooledScrollRectDataModel {
        /// <summary>Get typed datum</summary>
        /// <param name="index">Model index</param>
        /// <returns>Model</returns>
        TModel GetModel(int index);
    }
}
