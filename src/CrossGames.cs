/*
 * Downloads a text list of promoted games, one "image;link" line each, and turns every image into
 * a sprite. Start is a coroutine: once the list arrives, the object shifts 300 units right. After
 * at least one game has loaded, it tweens 300 back left and shows a game, so with an empty list it
 * stays shifted and never cycles. Update then advances to the next game every 5 seconds. Click
 * opens the active game's link only when it parses as an absolute http or https URL.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;

[System.Serializable]
public class CrossGame
{
    public Sprite Art;
    public string Link;
    public CrossGame(Sprite _art, string _link)
    {
        Art = _art;
        Link = _link;
    }
}
public class CrossPromotion : MonoBehaviour
{
    public bool Ready;
    public string baseurl = "http://www.crosspromo.example/MoreGames/";
    public string moregamesfile = "moregames.txt";
    public List<CrossGame> CrossGames = new List<CrossGame>();
    public int ActiveGame;
    public float NextGameTickCount = 5;
    public SpriteRenderer CrossSprite;
    IEnumerator Start()
    {
        WWW www = new WWW(baseurl + moregamesfile);
        yield return www;
        transform.Translate(300,0,0);
        if (www.error != null) yield break;
        using (StringReader reader = new StringReader(www.text))
        {
            string line = string.Empty;
            do
            {
                line = reader.ReadLine();
                // A blank line, or one without "image;link", is skipped.
                if (line != null && line.Contains(";"))
                {
                    string[] info = line.Split(';');

                    WWW image = new WWW(baseurl + info[0]);
                    yield return image;
                    // The sprite has its pivot at the bottom-left corner and uses one pixel per
                    // unit.
                    Sprite Art = Sprite.Create(image.texture, new Rect(0.0f, 0.0f, image.texture.width, image.texture.height), new Vector2(0, 0), 1.0f);
                    CrossGames.Add(new CrossGame(Art, info[1]));
                    
                }

            } while (line != null);

        }
        if (CrossGames.Count > 0)
        {
            Ready = true;
            ActiveGame--;
            NextGame();
            transform.DOLocalMoveX(-300, 1, false).SetRelative().SetEase(Ease.OutBack);
        }
    }
    public void NextGame()
    {
        // The index wraps: with 3 games, 2 goes to 0. Start steps back one before its call, so the
        // first entry is shown first.
        ActiveGame++;
        if (ActiveGame > CrossGames.Count - 1)
        {
            ActiveGame = 0;
        }
        CrossSprite.sprite = CrossGames[ActiveGame].Art;
        NextGameTickCount = 5;
    }
    void Update()
    {
        if (Ready)
        {
            NextGameTickCount -= Time.deltaTime;
            if(NextGameTickCount <= 0)
            {
                NextGame();
            }
        }
    }
    public void Click()
    {
        if (!Ready) return;
        string link = CrossGames[ActiveGame].Link;
        if (IsWebLink(link))
        {
            Application.OpenURL(link);
        }
    }
    private static bool IsWebLink(string link)
    {
        System.Uri uri;
        return System.Uri.TryCreate(link, System.UriKind.Absolute, out uri)
            && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps);
    }
}
