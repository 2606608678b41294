/*
 * Error severity levels from Debug up to Critical, with 0 as Undefined.
 */
namespace GameAnalyticsSDK
{

    public enum GAErrorSeverity 
    {
        Undefined = 0, 
        Debug = 1,
        Info = 2,
        Warning = 3,
        Error = 4,
        Critical = 5
    }
}
