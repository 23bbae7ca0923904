// Stand-in for Unity's UnityEngine.Video namespace: the scripts only name it in a using, so its
// video player stays empty.
namespace UnityEngine.Video
{
	public class VideoPlayer : Behaviour { }
}
