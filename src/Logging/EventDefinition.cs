namespace Talmevel.Log.Application
{
    /// <summary>
    /// The events that the Recorder writes to its log.
    /// </summary>
    public enum EventDefinition
    {
        Recorder_RecordingDirectoryValidationArticle_URLClickOpenException,
        Configuration_ChooseRecordingDir_Exception,
        Configuration_GetSkypeFolderFromRegistry,
        Configuration_GetGoToMeetingFolderFromRegistry,
        Configuration_Loaded_Exception,
        Configuration_UpdateSettings_Exception
    }
}
