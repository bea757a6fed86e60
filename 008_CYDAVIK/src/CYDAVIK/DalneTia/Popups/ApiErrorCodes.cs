namespace CYDAVIK.DalneTia.Popups
{
    /// <summary>
    /// Error codes the server answers a path-level jump with.
    /// </summary>
    public enum ApiErrorCodes
    {
        INVALID_COUNTRY_CODE = 100120,
        INVALID_PATH_LEVEL = 100121
    }
}
