/*
 * A level-select button that, in play mode, reads its level's save entry to show the number, a
 * lock when the level is beyond UnlockedLevel, a selection mark for the current level and a top
 * mark. Hovering shows the level-info frame above it; clicking an unlocked button sets the current
 * level and starts it through the village or by loading the level scene.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Analytics;
using TMPro;
using UnityEngine.EventSystems;

[ExecuteInEditMode]
public class LevelButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [Header("Editor")]
    public Image Selected;
    public TextMeshProUGUI labelTitle;
    public Image Locked;
    public Image Top;

    [Header("Config")]
    public int Level;

    [Header("Runtime")]
    
    public LevelInfo LevelInfo;

    private void Awake()
    {
        // Relies on the fifth child of this object holding the top-mark image.
        Top = transform.GetChild(4).GetComponent<Image>();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void OnEnable()
    {
        // Keeps edit-mode enables, which ExecuteInEditMode allows, from reading save data.
        if (Application.isPlaying)
        {
            LevelInfo = Main.main.player.SaveData.LevelInfo(Level);
            // E.g. UnlockedLevel 7 locks level 8 but not level 7.
            Locked.gameObject.SetActive(Main.main.player.SaveData.UnlockedLevel < Level);
            Selected.gameObject.SetActive(Main.main.player.SaveData.Level == Level);
            labelTitle.text = LevelInfo.Level.ToString();
            Top.gameObject.SetActive(LevelInfo.CurrentPlayerIsFirst(Level));
            
        }
    }

    // Update is called once per frame
    void Update()
    {

        
    }

    public void OnPointerEnter(PointerEventData eventData)
    {

        LevelInfo = Main.main.player.SaveData.LevelInfo(Level);
        Main.main.Book.frameLevelInfo.Show(LevelInfo, transform.position.Translate(0,50,0));
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Main.main.Book.frameLevelInfo.Hide();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Lock state comes from the last OnEnable, not a fresh save read.
        if (Locked.gameObject.activeSelf == false)
        {
            Dialogs.CloseDialog(Main.main.Book.gameObject);
            Main.main.player.SaveData.Level = Level;
            if (Village.instance)
            {
                Village.instance.Play();
                
            }
            else
            {
                LoadingScreen.LoadLevel(Main.main.Config.Demo && Level > 20 ? "demo" : "level");
            }
        }
        
    }
}
