/*
 * Each frame, shows this tab's highlight and its BookPage when Book.ActiveTab is this tab and
 * hides both otherwise, so switching tabs only needs Book.ActiveTab to change.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class BookTab : MonoBehaviour
{
    public Book Book;
    public BookPage BookPage;
    public RectTransform TabSelected;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (Book.ActiveTab == this)
        {                      
            TabSelected.gameObject.SetActive(true);
            BookPage.gameObject.SetActive(true);
        }
        else
        {
            TabSelected.gameObject.SetActive(false);     
            BookPage.gameObject.SetActive(false);     
        }
    }
}
