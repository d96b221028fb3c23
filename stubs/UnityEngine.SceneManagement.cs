// Stand-in for UnityEngine.SceneManagement: scenes are the builds that Host.AddScene registers.
namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// The active scene comes from Host, and a name Host has not registered gets build index -1.
	/// </summary>
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	public static class SceneManager
	{
		public static Scene GetActiveScene() => new Scene { name = Host.activeScene, buildIndex = Host.sceneNames.IndexOf(Host.activeScene) };
		public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			var op = new AsyncOperation { scene = sceneName };
			Host.loads.Add(op);
			return op;
		}
	}
}
