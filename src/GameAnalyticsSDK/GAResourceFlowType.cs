/*
 * Resource flow direction (Source or Sink), with 0 as Undefined.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined = 0, 
        Source = 1, 
        Sink = 2
    }
}
