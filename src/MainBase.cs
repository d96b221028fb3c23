/*
 * Runs a persistent game controller that starts the game, creates the save folder and shows build
 * info. It also applies resolution and fullscreen changes, keeps Master Audio volumes in step with
 * saved settings and routes Escape and Return to the topmost dialog. StartGame runs once from
 * Start and ends by calling the virtual Load, then FinishLoading calls the virtual LoadPrefabs.
 * Subclasses fill in Load, Save and LoadPrefabs. Most settings live in Main.main.SaveData and are
 * read back each frame or fixed step, so setters only store values and the loops apply them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.Loc;
using JetBrains.Annotations;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MainBase : MonoBehaviour
{
	[Header("Config")]
	public GameConfig Config;

	[Header("Editor")]
	public Canvas Canvas;

	public Canvas CanvasFront;

	public Canvas CanvasLoading;

	public Canvas CanvasCursor;

	public Image BlackFront;

	[Header("Editor")]
	public TextMeshProUGUI BuildVersion;

	public TextMeshProUGUI BuildFPS;

	public GameCursor GameCursor;

	[Header("Runtime")]
	public string SaveFolder;

	public static string GameNameSaveFolder = "Storm Tale";

	public string BuildVersionText;

	public bool ShowBuildVersion;

	public bool GameStarted;

	public bool LoadingFinished;

	public bool NeedChangeResolution;

	public Vector2 RunningResolution;

	public float RunningTime;

	public float BlockedUITickCount;

	private float deltaTime;

	public static string Version => Main.main.Config.GameVersion.GameVersionAsTextWithBetaLabel;

	public static string VersionDate => Main.main.Config.VersionDate.AsText;

	public static string VersionDateNoYear => Main.main.Config.VersionDate.AsTextNoYear;

	/// <summary>
	/// True while the block timer is above zero; FixedUpdate counts the timer down, so the block
	/// ends by itself once its seconds run out.
	/// </summary>
	public bool IsUiBlocked => this.BlockedUITickCount > 0f;

	/// <summary>
	/// Returns null when ActivePlayerIndex is out of range, for example -1 or equal to
	/// playerList.Count, so callers must check for null before using the active player.
	/// </summary>
	public Player player
	{
		get
		{
			if (Main.main.SaveData.ActivePlayerIndex < 0 || Main.main.SaveData.ActivePlayerIndex > Main.main.SaveData.playerList.Count - 1)
			{
				return null;
			}
			return Main.main.SaveData.playerList[Main.main.SaveData.ActivePlayerIndex];
		}
	}

	public virtual void Awake()
	{
	}

	public virtual void Update()
	{
		// The flag is set by SetFullScreen, so the resolution change runs at the start of the next
		// frame rather than inside the setter.
		if (this.NeedChangeResolution)
		{
			this.NeedChangeResolution = false;
			this.ChangeGameRosolution();
		}
		if (this.player != null)
		{
			this.player.Update();
		}
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Only the topmost modal gets the key, and only if its button is interactable and has
			// listeners assigned in the inspector; listeners added from code are not counted.
			// Otherwise the press is left as a flag on ReturnEscapeEvent for other code to read.
			if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton != null && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.interactable && Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.GetPersistentEventCount() > 0)
			{
				Dialogs.Modals[Dialogs.Modals.Count - 1].EscapeButton.onClick.Invoke();
			}
			else
			{
				ReturnEscapeEvent.EscapePressed = true;
			}
		}
		if (Input.GetKeyDown(KeyCode.Return))
		{
			if (Dialogs.Modals.Count > 0 && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton != null && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.interactable && Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.GetPersistentEventCount() > 0)
			{
				Dialogs.Modals[Dialogs.Modals.Count - 1].OkButton.onClick.Invoke();
			}
			else
			{
				ReturnEscapeEvent.OkPressed = true;
			}
		}
		// Exponential moving average that gives the new frame 10% weight: a previous 0.016 s and a
		// 0.026 s frame give 0.016 + 0.001 = 0.017 s, which keeps the FPS readout steady.
		this.deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;
		if (this.IsCheatEnabled())
		{
			if (Input.GetKeyDown(KeyCode.F5))
			{
				// Switches between normal speed and 5x; pressed while at 0.1x from F4 it returns
				// to 1x.
				Time.timeScale = ((!Mathf.Approximately(Time.timeScale, 1f)) ? 1 : 5);
			}
			if (Input.GetKeyDown(KeyCode.F4))
			{
				Time.timeScale = ((!Mathf.Approximately(Time.timeScale, 1f)) ? 1f : 0.1f);
			}
		}
		if (this.ShowBuildVersion)
		{
			float msec = this.deltaTime * 1000f;
			float fps = 1f / this.deltaTime;
			this.BuildFPS.text = $" {msec:0.0} ms ({fps:0.} fps)";
		}
		// Ctrl+Alt+B or Ctrl+Alt+V toggles the panel and the flag together, so the FPS text is
		// updated only while the panel is visible.
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && (Input.GetKeyDown(KeyCode.B) || Input.GetKeyDown(KeyCode.V)))
		{
			this.BuildVersion.transform.parent.gameObject.SetActive(!this.BuildVersion.transform.parent.gameObject.activeSelf);
			this.ShowBuildVersion = !this.ShowBuildVersion;
		}
		if (Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftAlt) && Input.GetKeyDown(KeyCode.S))
		{
			Application.OpenURL(this.SaveFolder);
		}
	}

	public void SetSFXVolume(float value)
	{
		Main.main.SaveData.SfxVolume = value;
	}

	public void SetMusicVolume(float value)
	{
		Main.main.SaveData.MusicVolume = value;
	}

	public void ChangeFirstCursor()
	{
		SetCustomCursor(Main.main.SaveData.CustomCursor);
	}

	private void Start()
	{
		// Takes the last entry of Screen.resolutions as the size used for fullscreen and as the
		// base for the 80% windowed size.
		this.RunningResolution = new Vector2(Screen.resolutions[Screen.resolutions.Length - 1].width, Screen.resolutions[Screen.resolutions.Length - 1].height);
		Debug.Log($"Start Game... Resolution {this.RunningResolution}");
		StartGame();
		FinishLoading();
	}

	public void StartGame()
	{
		// Guard so that repeated calls run the start-up steps only once.
		if (!this.GameStarted)
		{
			this.GameStarted = true;
			Debug.Log("Starting Main...");
			Application.targetFrameRate = 60;
			Application.runInBackground = false;
			// Development builds outside the editor turn on cheat mode, which enables the
			// time-scale keys and the cheat keys in BoardStatistics.
			if (!Application.isEditor && Debug.isDebugBuild)
			{
				Main.main.Config.CheatMode = true;
			}
			DOTween.SetTweensCapacity(350, 50);
			// Keeps this object alive across scene loads, so there is a single controller for the
			// whole session.
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			this.SaveFolder = GetSaveFolder();
			Debug.Log("Save Folder : " + this.SaveFolder);
			// The folder is created before Load runs, so Load can always expect the save folder to
			// exist.
			if (!System.IO.Directory.Exists(this.SaveFolder))
			{
				System.IO.Directory.CreateDirectory(this.SaveFolder);
			}
			this.BuildVersionText = "Save Folder : " + this.SaveFolder.Replace("\\", "/") + "\n";
			this.BuildVersionText += $"Build {Version} {VersionDate} - Publisher: {Config.Publisher}";
			this.BuildVersion.transform.parent.gameObject.SetActive(this.ShowBuildVersion);
			this.BuildVersion.text = this.BuildVersionText;
			Debug.Log("Starting I2Loc");
			LocalizationManager.InitializeIfNeeded();
			Debug.Log(this.BuildVersionText);
			UnityEngine.Analytics.Analytics.CustomEvent("Game Started", new Dictionary<string, object>
			{
				{
					"Publisher",
					Main.main.Config.Publisher.ToString()
				}
			});
			// Load runs last, after the save folder exists and localization is initialized.
			Load();
		}
	}

	public void SetCustomCursor(bool customCursor)
	{
		if (customCursor)
		{
			this.GameCursor.gameObject.SetActive(true);
			Cursor.visible = false;
		}
		else
		{
			this.GameCursor.gameObject.SetActive(false);
			Cursor.visible = true;
		}
		// The choice is written to the save data, so ChangeFirstCursor can restore it on a later
		// start.
		Main.main.SaveData.CustomCursor = customCursor;
	}

	public void FinishLoading()
	{
		Debug.Log("Finishing Loading... Loading Default Prefabs");
		this.LoadingFinished = true;
		LoadPrefabs();
	}

	public virtual void LoadPrefabs()
	{
	}

	private void FixedUpdate()
	{
		this.RunningTime += Time.fixedDeltaTime;
		this.BlockedUITickCount -= Time.fixedDeltaTime;
		// Reads the block state from Main.main, so input is enabled again on the first fixed step
		// after the timer reaches zero.
		UIDisableInput.Enabled = !Main.main.IsUiBlocked;
		// Volumes are copied into Master Audio only when it is ready and only when they differ, so
		// SetSFXVolume and SetMusicVolume take effect on the next fixed step and an unchanged
		// value is not written again each tick.
		if (!MasterAudio.IsWarming && MasterAudio.SafeInstance != null)
		{
			if (!Mathf.Approximately(Main.main.SaveData.SfxVolume, MasterAudio.MasterVolumeLevel))
			{
				MasterAudio.MasterVolumeLevel = Main.main.SaveData.SfxVolume;
			}
			if (!Mathf.Approximately(Main.main.SaveData.MusicVolume, MasterAudio.PlaylistMasterVolume))
			{
				MasterAudio.PlaylistMasterVolume = Main.main.SaveData.MusicVolume;
			}
		}
	}

	public void SetBlockedUiTickCount(float f)
	{
		// The block time can only be extended: a shorter request than the time left does not
		// shorten it.
		if (f > this.BlockedUITickCount)
		{
			this.BlockedUITickCount = f;
		}
		if (f > 0f)
		{
			UIDisableInput.Enabled = true;
			UIDisableInput.Enabled = false;
		}
		else
		{
			UIDisableInput.Enabled = false;
			UIDisableInput.Enabled = true;
		}
	}

	public virtual void Load()
	{
	}

	public virtual void Save()
	{
	}

	private void OnApplicationFocus(bool focusStatus)
	{
		// Saves each time the window loses focus, not only on quit.
		if (!focusStatus)
		{
			Save();
		}
	}

	private void OnApplicationQuit()
	{
		PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", 1);
		Debug.Log($"Application ending after {Time.time} seconds");
	}

	public IEnumerator ResetEventSystem(float Delay)
	{
		yield return new WaitForSeconds(Delay);
		EventSystem current = EventSystem.current;
		// Turning the current EventSystem off and on again after the delay resets its input state.
		current.enabled = false;
		current.enabled = true;
	}

	public bool IsCheatEnabled()
	{
		return Application.isEditor || Config.CheatMode;
	}

	public void SetFullScreen(bool fullScreen)
	{
		Main.main.SaveData.FullScreen = fullScreen;
		Screen.fullScreen = fullScreen;
		// The actual resolution is applied by the next Update through NeedChangeResolution.
		this.NeedChangeResolution = true;
		// On macOS, once loading has finished, the resolution is applied again after 0.2, 0.7 and
		// 1.7 seconds.
		if (Application.platform == RuntimePlatform.OSXPlayer && this.LoadingFinished)
		{
			StartCoroutine(ChangeResolutionMac(fullScreen));
		}
	}

	public IEnumerator ChangeResolutionMac(bool fullscreen)
	{
		yield return new WaitForSeconds(0.2f);
		ChangeGameRosolution();
		yield return new WaitForSeconds(0.5f);
		ChangeGameRosolution();
		yield return new WaitForSeconds(1f);
		ChangeGameRosolution();
		// After the last retry a windowed setting is forced again, in case the earlier resolution
		// calls left the window fullscreen.
		if (!Main.main.SaveData.FullScreen)
		{
			Screen.fullScreen = false;
		}
	}

	private void ChangeGameRosolution()
	{
		if (Main.main.SaveData.FullScreen)
		{
			// Fullscreen sets the resolution only when the current screen differs from
			// RunningResolution, so repeated calls do not reset the display.
			if (!Mathf.Approximately(Screen.currentResolution.width, this.RunningResolution.x) || !Mathf.Approximately(Screen.currentResolution.height, this.RunningResolution.y))
			{
				Screen.SetResolution((int)this.RunningResolution.x, (int)this.RunningResolution.y, fullscreen: true);
			}
			Debug.Log($"Full Screen - {(int)this.RunningResolution.x}x{(int)this.RunningResolution.y}");
		}
		else
		{
			// Windowed mode uses 80% of RunningResolution, truncated: 1920x1080 becomes 1536x864.
			Screen.SetResolution((int)(this.RunningResolution.x * 0.8f), (int)(this.RunningResolution.y * 0.8f), fullscreen: false);
			Debug.Log($"Windowed Mode - {(int)(RunningResolution.x * 0.8f)}x{(int)(RunningResolution.y * 0.8f)}");
		}
	}

	public string GetSaveFolder()
	{
		if (Application.isEditor || Application.platform == RuntimePlatform.WindowsPlayer)
		{
			// In the editor and on Windows, saves go to a fixed folder under the roaming
			// application-data directory named after GameNameSaveFolder; every other platform uses
			// Unity's persistentDataPath.
			return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "GarriTix\\" + GameNameSaveFolder + "\\");
		}
		return Application.persistentDataPath;
	}

	public void BuyNow()
	{
		LoadingScreen.LoadLevel("paywall");
	}

	internal void StartUnlockedInfo()
	{
		Main.main.SaveData.UnlockedGame = Config.FullGame;
	}

	public bool CheckExternalTranslation()
	{
		if (!Config.ExternalTranslation)
		{
			return false;
		}
		Debug.Log("Current Language : " + LocalizationManager.CurrentLanguage);
		// Reads a tab-separated file from StreamingAssets named after the configured language
		// code. It replaces the terms of the first localization source, then switches to that
		// source's second language and refreshes every localized component.
		string csvText = LocalizationReader.ReadCSVfile(Application.streamingAssetsPath + "/" + GameUtils.AsLanguageCode(Config.GameLanguage) + ".txt", Encoding.UTF8);
		LocalizationManager.Sources[0].Import_CSV(string.Empty, csvText, eSpreadsheetUpdateMode.Replace, '\t');
		LocalizationManager.CurrentLanguage = LocalizationManager.Sources[0].mLanguages[1].Name;
		LocalizationManager.LocalizeAll(false);
		return true;
	}

	public void ConfiguraGameLanguage()
	{
		// A configured language other than the enum's zero value overrides the player's saved
		// choice.
		if (this.Config.GameLanguage != GameLanguage.AutoDetect)
		{
			Main.main.SaveData.GameLanguage = GameUtils.AsLanguageName(this.Config.GameLanguage);
		}
		LocalizationManager.CurrentLanguage = Main.main.SaveData.GameLanguage;
		// Writes back the language the manager reports, so the save holds the language that is
		// actually in use.
		Main.main.SaveData.GameLanguage = LocalizationManager.CurrentLanguage;
	}

	public void FadeInBlack([CanBeNull] Action onComplete = null, float alpha = 1f)
	{
		// The overlay is moved to the last sibling so it draws above the other UI.
		this.BlackFront.rectTransform.SetAsLastSibling();
		this.BlackFront.color = new Color(1f, 1f, 1f, 0f);
		this.BlackFront.gameObject.SetActive(true);
		// Fades the overlay's alpha from 0 to the given alpha over 0.5 s, then calls onComplete.
		DOTween.ToAlpha(() => this.BlackFront.color, delegate(Color x)
		{
			this.BlackFront.color = x;
		}, alpha, 0.5f).SetEase(Ease.OutSine).OnComplete(delegate
		{
			onComplete?.Invoke();
		});
		// The build info panel is moved after the overlay, so it stays visible during fades.
		this.BuildVersion.transform.parent.SetAsLastSibling();
	}

	public void FadeOutBlack(Action onComplete = null)
	{
		this.BlackFront.rectTransform.SetAsLastSibling();
		// Starts fully opaque and fades out over 0.3 s. The overlay is hidden before onComplete
		// runs, so the callback sees the screen already clear.
		this.BlackFront.color = new Color(1f, 1f, 1f, 1f);
		DOTween.ToAlpha(() => this.BlackFront.color, delegate(Color x)
		{
			this.BlackFront.color = x;
		}, 0f, 0.3f).SetEase(Ease.InSine).OnComplete(delegate
		{
			this.BlackFront.gameObject.SetActive(false);
			onComplete?.Invoke();
		});
		this.BuildVersion.transform.parent.SetAsLastSibling();
	}
}
