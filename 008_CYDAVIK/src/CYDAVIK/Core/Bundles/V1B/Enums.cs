namespace CYDAVIK.Core.Bundles.V1B
{
  /// <summary>
  /// Duplicates the enums in CYDAVIK.Core.V1.Bundles; values in both must stay in the same order.
  /// </summary>
  public enum BundlePackageTypes
  {
    Audio,
    Layout,
    Texture
  }

  public enum BundleSystemTypes
  {
    PuzzleBundle,
    PaintByBundle,
    HomePageBundle
  }

  public enum BundledContentType
  {
    MIXED,
    TEXTURE,
    AUDIO,
    LAYOUT,
    VIDEO
  };

  public enum PackageType
  {
    TEMPORARY,
    PERMANENT
  }

  public enum Platform
  {
    IOS,
    ANDROID,
    EDITOR
  }

}
