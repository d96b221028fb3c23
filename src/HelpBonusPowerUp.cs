/*
 * While enabled, moves every power-up token and all of its child objects onto the "UIGlobal"
 * layer, and moves them back to "Board" when disabled. It also places itself above or below the
 * board, based on Y. Y ends up as the local y of the last transform visited across all power-up
 * tokens. With no power-up tokens, Y keeps its earlier value.
 */
using UnityEngine;
using DG.Tweening;
using ToJ;

public class HelpBonusPowerUp : MonoBehaviour
{
    public float Y;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnEnable()
    {
        foreach (Token token in Board.board.TokenList)
        {
            // Only the on-board power-ups (TokenInfo.IsOnboardPowerUp) count.
            if (token.Info.IsOnboardPowerUp())
            {
                token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");

                // GetComponentsInChildren includes the token's own transform, so the token is set
                // again here along with its children.
                foreach (Transform _childtoken in token.transform.GetComponentsInChildren<Transform>())
                {
                    _childtoken.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                    Y = _childtoken.localPosition.y;
                }

            }
        }

        // For example, Y = 300 gives (27, 220) and Y = 600 gives (27, -220).
        GetComponent<RectTransform>().anchoredPosition = Y < 500 ? new Vector2(27, 220) : new Vector2(27, -220);
    }

    void OnDisable()
    {
        foreach (Token token in Board.board.TokenList)
        {
            if (token.Info.IsOnboardPowerUp())
            {
                token.gameObject.layer = LayerMask.NameToLayer("Board");

                foreach (Transform _childtoken in token.transform.GetComponentsInChildren<Transform>())
                {
                    _childtoken.gameObject.layer = LayerMask.NameToLayer("Board");

                }

            }
        }
    }
}
