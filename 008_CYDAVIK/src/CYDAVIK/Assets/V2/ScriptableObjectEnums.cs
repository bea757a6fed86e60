/*
 * Defines seasons and the source options for assets and streaming assets: in build, bundles,
 * remote locations and others.
 */
using UnityEngine;

namespace CYDAVIK.Assets.V2
{
  public enum Seasons {
    SUMMER, AUTUMN, WINTER, SPRING
  };

  public enum AssetSourceType {
    /// <summary>
    /// REGULAR is 0 here and in StreamingAssetsSource, so it is the unset value of each enum.
    /// </summary>
    REGULAR,
    BUNDLE_FROM_LOCAL_REPOSITORY,
    BUNDLE_FROM_CDN,
    BUNDLE_FROM_MY_SANDBOX,
    PREFAB_FOR_BUNDLE_ONLY,
    RESOURCES_ALWAYS_IN_BUILD,
    LOAD_FROM_WEB,
    LOAD_FROM_API,
    BUNDLE_FROM_PRE_LOADED_PAYLOAD
  };

  public enum StreamingAssetsSource {
    REGULAR,

    SA_FOR_SERVER_LOCAL,
    SA_FOR_SERVER_CDN,
    SA_FOR_SERVER_SANDBOX,

    SA_PUBLIC_HTML
  };

  public enum StreamingAssetsSourceType {
    SA_IN_BUILD,
    SA_REMOTE,
    SA_IN_PD,
    PD_REMOTE_BUILD
  };
}
