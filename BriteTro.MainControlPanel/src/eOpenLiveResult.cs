namespace BriteTro.MainControlPanel
{
    /// <summary>
    /// Outcome of opening a device in a tile (DoPlayTargetStreaming, DoOpeningChannel, DoPlayCameraDirectMode).
    /// </summary>
    public enum eOpenLiveResult
    {
        Succeed = 0,
        OverLimit,
        LiveFail,
        CloseFail,
        ProcessFail
    }
}
