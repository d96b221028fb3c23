/*
 * On start, the demo-purchase screen's title uses the term demoended once the saved level is 17 or
 * higher and demoversion below that. The buttons open the store page or load the main menu.
 */
using UnityEngine;

public class BuyNow : MonoBehaviour
{
    public TMPro.TextMeshProUGUI labelTitle;

    // Start is called before the first frame update
    void Start()
    {
        labelTitle.text = I2.Loc.LocalizationManager.GetTranslation(Main.main.player.SaveData.Level >= 17 ? "demoended" : "demoversion");
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Buy()
    {
        Application.OpenURL("http://store.example/book-of-spells");
    }

    public void MainMenu()
    {
        LoadingScreen.LoadLevel("mainmenu");
    }
}
