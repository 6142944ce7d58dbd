// Stand-in for the Spine runtime's Spine.TrackEntry (an animation playing on a track); only named by handlers here.
namespace Spine
{
    public class TrackEntry
    {
    }
}
