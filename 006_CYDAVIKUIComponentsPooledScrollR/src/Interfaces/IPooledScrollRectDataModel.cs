namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces {
    /// <summary>
    /// Marker interface for a datum shown by a pooled scroll rect item (see IPooledScrollRectDataModelProvider&lt;TModel&gt;).
    /// </summary>
    public interface IPooledScrollRectDataModel {
    }
}
