/*
 * Shared enumerations: why the program closes, the registration server's verdict, and the kinds of
 * upload.
 */
namespace DraleRen
{
    public enum CloseFormReason
    {
        InvalidCode,
        DemoFinish,
        Demo1Channel
    }

    public enum RegCodeResponse
    {
        OK = 1,
        NOTOK = 2,
        ERROR = 3
    }

    public enum UploadType
    {
        TagList,
        NewChannels,
        RecentChannels
    }
}
