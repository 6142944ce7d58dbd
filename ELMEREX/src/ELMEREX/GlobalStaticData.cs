/*
 * Holds static channel and refer values that any code can read or change.
 */
namespace ELMEREX
{
    public class GlobalStaticData
    {
        public static int PlatformChannel;

        public static int DevelopChannel = 2;

        public static string PlatformRefer = string.Empty;
    }
}
