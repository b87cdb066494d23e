// Stand-in for the licence check of MelbeTra.NVR.Util. The key it checks licences against is not in the repo and none
// is made, so every check refuses.
namespace MelbeTra.NVR.Util
{
    public static class Activation
    {
        /// <summary>
        /// The features that a keypad's licence unlocks: none.
        /// </summary>
        public static string CheckAVHSeries(string licence) { return string.Empty; }

        /// <summary>
        /// Whether this machine is licensed: never.
        /// </summary>
        public static bool VLic() { return false; }
    }
}
