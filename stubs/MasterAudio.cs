// Stands in for Master Audio (DarkTonic.MasterAudio): sounds asked for are recorded in Host.Sounds;
// volumes and settings are kept as plain values.
using UnityEngine;

namespace DarkTonic.MasterAudio
{
	public class MasterAudio : MonoBehaviour
	{
		static MasterAudio instance;

		public static bool IsWarming => false;
		// The scene's MasterAudio object, as in Master Audio (null when the scene has none).
		public static MasterAudio SafeInstance => instance != null ? instance : null;
		public static float MasterVolumeLevel { get; set; } = 1f;
		public static float PlaylistMasterVolume { get; set; } = 1f;

		void Awake() => instance = this;

		void OnDestroy()
		{
			if (instance == this)
				instance = null;
		}

		public static void PlaySound(string sType, float volumePercentage = 1f, float? pitch = null, float delay = 0f) => Host.Sounds.Add(sType);

		public static void StopAllOfSound(string sType) { }

		public static void FadeAllPlaylistsToVolume(float targetVolume, float fadeTime) { }
	}

	public class DynamicSoundGroupCreator : MonoBehaviour
	{
		public bool removeGroupsOnSceneChange = true;
	}
}
