/*
 * Shows a localized hint next to one power-up button. Show looks the button up through
 * LevelPowerUpBar.instance, places the panel and mask from its position, and opens the dialog with
 * a fade. The arrow appears only after the dialog finishes opening. Close fades the arrow out
 * before deactivating and closing the dialog.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PowerUpUnlocked : MonoBehaviour {
    public TextMeshProUGUI labelText;
    public ArrowHelp Arrow;
    public RectTransform Mask;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {

    }

    public void Show(string helpTag, LevelPowerUps powerup, float ArrowOffSetY = 0, float ArrowOffSetX = 500) {

        labelText.text = LocalizationManager.GetTranslation(helpTag);
        // Keeps x and z, and sets y to 250 units below the button's y, for example a button at y
        // 600 puts the panel at 350.
        transform.position = new Vector3(transform.position.x, LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position.y - 250, transform.position.z);
        Arrow.GetComponent<RectTransform>().anchoredPosition = new Vector2(ArrowOffSetX, ArrowOffSetY);
        // Centres the mask on the button.
        Mask.transform.position = LevelPowerUpBar.instance.GetPowerUp(powerup).transform.position;
        // Stays hidden until the dialog's completion callback calls Arrow.Show.
        Arrow.gameObject.SetActive(false);
        Dialogs.ShowDialog(GetComponent<Dialog>(), 2, ShowDialogEffect.Fade, () => {
            Arrow.Show(Arrow.transform.position, Arrow.Offset, Vector3.zero);
        });

    }

    public void Close() {
        // Blocks UI input for 0.5 s, matching the arrow fade, so nothing is clicked mid-close.
        Main.main.SetBlockedUiTickCount(0.5f);
        Arrow.GetComponent<Image>().DOFade(0, 0.5f).OnComplete(() => {
            gameObject.SetActive(false);
            Dialogs.CloseDialog(GetComponent<Dialog>());
        });
    }

    public void OnDisable() {
        Debug.Log("Disable");
    }
}
