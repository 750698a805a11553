/*
 * Bridge to native Apple code that initialises the SDK from a JSON string and reports notch
 * screens.
 */
namespace SDK.Common
{
    public interface IAppleBridge
    {
        void InitSdk(string jsonStr);

        bool IsNotchScreen();
    }
}
