/// <summary>
/// Holds a set of settings as public fields of a value type, with no methods or validation, so each
/// copy is independent; a default instance has every int field at zero and every string field null.
/// </summary>
public struct KongregateSettings
{
    public string apiDomain;
    public int    debug;
    public int    autoReposition;
    public int    windowPausesUnity;
    public int    windowPausesSound;
    public int    showSystemUi;
    public int    allowImmersiveMode;
    public string keenProjectId;
    public string keenWriteKey;
    public string appleId;
    public string adxId;
    public int    setAdxUpgrade;
    public string autoAnalyticsMode;
    public string autoAnalyticsFilter;
    public int    adXEnabledAndroid;
    public int    manageSharedCache;
    public int    swrveAppId;
    public string swrveApiKey;
    public string adxQAUntil;
    public string swrveConfig;
}
