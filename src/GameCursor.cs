/*
 * Replaces the system pointer with an image that follows the mouse on the cursor canvas. On
 * Android and iPhone the object turns itself off. The image only appears once the mouse moves
 * sideways, and it is hidden again each time the active scene changes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Adds a image to be used instead of default cursor
/// </summary>
public class GameCursor : MonoBehaviour
{
    public Image Image;
    Vector2 pos;
    public int LastScene = -1;

    // Use this for initialization
    void Start ()
    {							
		//Only with mouses
		if (Application.platform == RuntimePlatform.Android ||
			Application.platform == RuntimePlatform.IPhonePlayer)
		{
			gameObject.SetActive(false);
		}
		
        Image.enabled = false;
    }
	
	void Update ()
	{

        // A scene change hides the image until the mouse moves again.
        if (SceneManager.GetActiveScene().buildIndex != LastScene)
        {
            Image.enabled = false;
            LastScene = SceneManager.GetActiveScene().buildIndex;
        }

      // Only horizontal movement is checked, so a purely vertical move does not show the cursor.
      if(Input.GetAxis("Mouse X") != 0)
          Image.enabled = true;        

        // Turns the screen position into a local point on the cursor canvas, using that canvas's
        // camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Main.main.CanvasCursor.transform as RectTransform, Input.mousePosition, Main.main.CanvasCursor.worldCamera, out pos);
        // The local point is turned back into world space, then passed through GameUtils.Translate
        // with offsets 0, 0 and -100.
        transform.position = GameUtils.Translate(Main.main.CanvasCursor.transform.TransformPoint(pos), 0, 0, -100);
	}
}
