// Stands in for the scene file intro: Intro with its Timeline (PlayableDirector), whose end signal calls
// Intro.Skip as the skip button does.
using UnityEngine.Playables;
using UnityEngine.UI;

public static partial class Scenes
{
	static void IntroScene()
	{
		var intro = Add<Intro>("Intro");
		var director = intro.PlayableDirector = intro.gameObject.AddComponent<PlayableDirector>();
		director.duration = 60;
		var end = new SignalEmitter { time = director.duration };
		end.reaction.AddPersistentListener(intro.Skip);
		director.signals.Add(end);
		intro.Black = Add<Image>("Black", intro.transform);
		Button("btSkip", intro.transform, intro.Skip);
	}
}
