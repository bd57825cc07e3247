/*
 * Returns one constant string as the device id; both rating methods have empty bodies.
 */
namespace UnityPluginWp
{
    public class SMUnity
    {
        public string GetDeviceId()
        {
            return "Fake Jordan Fake";
        }

        public static void RateApp()
        {
        }

        public static void RateAppAuto(int counter)
        {
        }
    }
}
