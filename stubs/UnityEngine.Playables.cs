// Stands in for UnityEngine.Playables: a PlayableDirector that keeps its time, duration and play state
// (the timeline itself does not run).
namespace UnityEngine.Playables
{
	public enum PlayState { Paused, Playing }

	public class PlayableDirector : Behaviour
	{
		public double time;
		// Read-only in Unity (the length of the timeline asset); set by the host here.
		public double duration;
		public PlayState state { get; private set; }

		public void Play() => state = PlayState.Playing;

		public void Stop()
		{
			state = PlayState.Paused;
			time = 0;
		}
	}
}
