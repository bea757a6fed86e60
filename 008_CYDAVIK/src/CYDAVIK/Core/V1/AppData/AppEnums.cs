/*
 * Lists markets and app stores; US and IOS_US are 0, so they are the default values.
 */
namespace CYDAVIK.Core.V1.AppData
{
  public enum MarketInfo
  {
    US,
    CN,
    TW,
    KR,
    JP
  }

  public enum StoreInfo
  {
    IOS_US,
    IOS_CN,
    IOS_TW,
    AMAZON,
    GOOGLE,
    SAMSUNG,
    BAIDU_CN,
    XIAOMI_CN,
    WANDOUJIA_CN,
    TENCENT_CN,
    STORE360_CN,
    IOS_JP,
    AMAZON_JP,
    GOOGLE_JP,
    SAMSUNG_JP,
    AMAZON_TW,
    GOOGLE_TW,
    SAMSUNG_TW,
    WINDOWS,
    ABC_SHOP
  }
}
