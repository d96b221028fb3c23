/*
 * Drives the cross-promotion screen. Buttons open email, Facebook or Twitter, and Close fades the
 * panel out while loading the main menu. On Start a coroutine downloads the game list and caches
 * it with its avatars under persistentDataPath.
 */
using System.IO;
using UnityEngine;
using System.Collections;
using DarkTonic.MasterAudio;

public class crosspromotion : MonoBehaviour
{
    [Header("Runtime")]
    public bool Closing;

    [Header("Config")]
    public string UpdateUrl = "http://www.publisher.example/crosspromotion/";
    [Header("Editor")]
    public CanvasGroup CrossGroup;

    public string Email;

    public string FacebookURL;

    public string TwitterURL;

    void Start()
    {
        // Runs on Main.main, so the download continues after Close leaves this screen.
        Main.main.StartCoroutine(UpdateCrossPromotion());
    }

    private void Update()
    {
        // Fades at two alpha units per second, so a fully visible panel fades out in half a
        // second.
        if (Closing) CrossGroup.alpha -= Time.deltaTime * 2;
        if (CrossGroup.alpha <= 0) CrossGroup.gameObject.SetActive(false);
    }

    public void SendEmail()
    {
        SendMailCrossPlatform.SendEmail(Email, Application.productName, "");
        MasterAudio.PlaySound("sfx-click");
    }

    public void Facebook()
    {
        Application.OpenURL(FacebookURL);
        MasterAudio.PlaySound("sfx-click");
    }

    public void Twitter()
    {
        Application.OpenURL(TwitterURL);
        MasterAudio.PlaySound("sfx-click");
    }

    public void Close()
    {
        Closing = true;
        MasterAudio.PlaySound("sfx-click");
        LoadingScreen.LoadLevel("mainmenu");
    }

    public IEnumerator UpdateCrossPromotion()
    {
        cross_games Games = new cross_games();
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "crosspromotion/"));
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "crosspromotion/avatar"));

        WWW www = new WWW(UpdateUrl + "games.txt");
        yield return www;
        // A failed download keeps the cached list.
        if (www.error != null)
        {
            Debug.Log("CrossPromotion - Update Failed - " + www.error);
            yield break;
        }
        // Fills Games from the downloaded JSON and caches the raw bytes as games.txt.
        JsonUtility.FromJsonOverwrite(www.text, Games);
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "crosspromotion/games.txt"), www.bytes);
        var avatarFolder = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "crosspromotion/avatar"));
        foreach (var item in Games.Games)
        {
            var imagePath = Path.GetFullPath(Path.Combine(Application.persistentDataPath, "crosspromotion/avatar/" + item.AvatarImageName));
            // Skips any avatar name whose full resolved path does not lie inside the avatar
            // folder, such as a name containing "..".
            if (!imagePath.StartsWith(avatarFolder + Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
            {
                Debug.Log("CrossPromotion - Skipping avatar - " + item.AvatarImageName);
                continue;
            }
            // Only avatars missing from the cache are downloaded, so an image changed under the
            // same name is not fetched again; a failed download is not cached, so it is tried again.
            if (!File.Exists(imagePath))
            {
                Debug.Log("Downloading - " + UpdateUrl + "/avatar/" + item.AvatarImageName);
                WWW imageDownload = new WWW(UpdateUrl + "/avatar/" + item.AvatarImageName);
                yield return imageDownload;
                if (imageDownload.error == null)
                    File.WriteAllBytes(imagePath, imageDownload.bytes);
                imageDownload.Dispose();
            }
        }
        Debug.Log("CrossPromotion - Update Completed");
    }
}
