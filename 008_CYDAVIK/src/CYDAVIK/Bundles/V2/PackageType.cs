/*
 * Marks a package as TEMPORARY, the default value 0, or PERMANENT.
 */
namespace CYDAVIK.Bundles.V2 {
  public enum PackageType {
    TEMPORARY,
    PERMANENT
  }
}
