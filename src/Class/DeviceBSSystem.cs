/*
 * Names which device operating system a call applies to: iOS, Android or both.
 */
namespace Gold_Ticker.Class
{
    public enum DeviceBSSystem
    {
        IOS,
        ANDROID,
        BOTH
    }
}
