namespace Talmevel.Recorder
{
    /// <summary>
    /// The tabs of the MainWindow, in their order.
    /// </summary>
    public enum ManagerTab
    {
        CreateRecording,
        Settings
    }
}
