namespace CYDAVIK.Core.V1.Bundles
{
  /// <summary>
  /// Same members and order as CYDAVIK.Core.Bundles.V1B; keep both in step.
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
