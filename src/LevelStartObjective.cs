/*
 * Copies a level objective's sprite and value into an image and label every frame, so changes to
 * the objective show with no notification needed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelStartObjective : MonoBehaviour {
    public LevelObjective LevelObjective;
    public Image Image;
    public TextMeshProUGUI label;

    // Start is called before the first frame update
    void Start() {

    }

    // Update is called once per frame
    void Update() {
        Image.sprite = LevelObjective.ObjectiveSprite.sprite;
        label.text = LevelObjective.Value.ToString();
    }
}
