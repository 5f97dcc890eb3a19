// Stand-in for the licence dongle library's Hasp class (the vendor's .NET API and its device driver
// can't be had). It is a device stand-in with no key attached: every call answers that no key was found.
namespace Aladdin.HASP
{
    public class Hasp
    {
        /// <summary>
        /// Applies an update to the attached key. No key is attached here, so the update is never
        /// applied and the acknowledgement stays as it was.
        /// </summary>
        public static HaspStatus Update(string updateData, ref string acknowledgeData)
        {
            return HaspStatus.ContainerNotFound;
        }
    }
}
