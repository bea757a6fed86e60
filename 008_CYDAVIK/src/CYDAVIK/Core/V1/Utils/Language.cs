/*
 * Locale codes; en_US is 0, so an unset field reads en_US.
 */
namespace CYDAVIK.Core.V1.Utils
{
    public enum Language
    {
        en_US,
        es_US,
        fr_FR,
        de_DE,
        ja_JP,
        ko_KR,
        ru_RU,
        zh_CN,
        zh_TW
    }
}
