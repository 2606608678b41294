/*
 * Gender values for analytics, with 0 reserved as Undefined.
 */
namespace GameAnalyticsSDK
{

    public enum GAGender 
    { 
        Undefined = 0, 
        male = 1, 
        female = 2 
    }
}
