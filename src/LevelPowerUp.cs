/*
 * Runs one draggable power-up button on the level's power-up bar. Start reads the player's
 * PowerUpSave and sets the locked look. Update runs every frame: it refreshes the count label,
 * scales the icon up while it is LevelPowerUpBar's active power-up, and starts or stops looping
 * "ready" tweens as the count crosses zero. Pressing the whirlwind spends a charge at once and
 * sets a flag that FixedUpdate polls until the board is idle, then it shuffles. The other types
 * are dragged onto GameCanvas and, on release, run a coroutine over
 * LevelPowerUpBar.instance.TokensAfetados before flying back. Hovering shows the bar's shared Help
 * panel with localized text.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = System.Random;

public class LevelPowerUp : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {
   [Header("Base")]
    public Image ItemSprite;
    /// <summary>
    /// This rect is reparented and moved during drags and attack animations, and scaled for the
    /// active and ready effects.
    /// </summary>
    public RectTransform ItemSpriteRect;
    public Image PowerFill;
    public RectTransform GameCanvas;
  
    public GameObject PowerUpSprite;

    /// <summary>
    /// Shows PowerUpSave.Qtde, or "+" when the count is zero.
    /// </summary>
    public TextMeshProUGUI labelQtde;

    /// <summary>
    /// Overlay shown while the power-up is locked or its help key is absent from SaveData.Help.
    /// ShowUnlock fades it out.
    /// </summary>
    public Image Locked;

    [Header("Config")]
    public LevelPowerUps PowerUp;

    public Sprite Sprite;

    
    public int DiamondPrice;
    public int DiamondPrice3;
    public int DiamondPrice6;

    
    [Header("RunTime")]
    public PowerUpSave PowerUpSave;

    /// <summary>
    /// Set by Update on the frame the count becomes positive while the sprite is enabled, and
    /// cleared when it returns to zero. OnPointerEnter requires it before showing help.
    /// </summary>
    public bool ReadyForUse;

    /// <summary>
    /// Infinite tweens started once when the power-up becomes ready, and killed by Update whenever
    /// the count is zero.
    /// </summary>
    public Tweener ActiveTween2;
    public Tweener ActiveTween3;
    
    /// <summary>
    /// World position captured in Start. BackToStartPosition tweens the icon back here after every
    /// drag or use.
    /// </summary>
    public Vector3 startPosition;
    public Vector3 globalMousePos;
    /// <summary>
    /// The icon's original parent, restored by BackToStartPosition after the drag moved the icon
    /// onto GameCanvas.
    /// </summary>
    public RectTransform OldCanvas;
    /// <summary>
    /// True only for drags that passed the whirlwind and count checks. OnEndDrag ignores any drag
    /// where it is still false.
    /// </summary>
    public bool Draging;

    /// <summary>
    /// Set by FazFuracao and cleared by FixedUpdate in the same step that triggers the shuffle, so
    /// each charge shuffles once.
    /// </summary>
    public bool FazFuracaoQuandoTiverTudoParado = false;

    /// <summary>
    /// Zeroed in Awake and added to this transform on every OnDrag call.
    /// </summary>
    public Vector3 DragOffSet;
    public Vector2 CheckOffSet;

    /// <summary>
    /// True from the start to the end of each attack coroutine.
    /// </summary>
    private bool UsingPowerUp;
    
    private void Awake()
    {
        DragOffSet = Vector3.zero;
        CheckOffSet = Vector3.zero;
    }

    private void Start() {
        
        // Outside play mode this returns early, so only the edit-mode branch of Update renames the
        // object.
        if (!Application.isPlaying) return;
        OldCanvas = ItemSprite.transform.parent.GetComponent<RectTransform>();
        // Captured before any drag reparents the icon, so it is the resting spot on the bar.
        startPosition = ItemSpriteRect.transform.position;
        ItemSprite.sprite = Sprite;
        // Every later count change, including spending and the cheat increment, goes through this
        // PowerUpSave.
        PowerUpSave = Main.main.player.GetPowerUpSave(PowerUp);
        LevelPowerUpBar.instance.Help.transform.gameObject.SetActive(false);

        // Each case shows the lock unless the power-up is unlocked and its help key is recorded.
        // For example, an unlocked club without "help_club" still looks locked. While locked, the
        // count badge is hidden and the sprite is disabled.
        switch (PowerUp) {
            case LevelPowerUps.Sword:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.player.SaveData.Help.Contains("help_sword"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
            case LevelPowerUps.Whirlwind:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.player.SaveData.Help.Contains("help_whirlwind"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
            case LevelPowerUps.Club:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.player.SaveData.Help.Contains("help_club"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
            case LevelPowerUps.Lightning:
                Locked.gameObject.SetActive(!PowerUpSave.Unlocked || !Main.main.player.SaveData.Help.Contains("help_lightning"));
                labelQtde.transform.parent.gameObject.SetActive(!Locked.gameObject.activeSelf);
                ItemSprite.enabled = !Locked.gameObject.activeSelf;
                break;
           
        }

        // Called directly so the label and ready state are set immediately, not on the next frame.
        Update();
    }

    private void OnEnable() {
        
    }

    private void FixedUpdate() {
        // The fill shows only when a charge exists, the power-up is unlocked and the sprite is
        // visible. A locked-looking icon therefore never shows it.
        PowerFill.gameObject.SetActive(PowerUpSave.Qtde>0 && PowerUpSave.Unlocked && ItemSprite.enabled);

        if (FazFuracaoQuandoTiverTudoParado) {
            
            // Waits until the board has been still for more than half a unit of ParadoTickCount
            // and EstaTudoRealmenteParado confirms it. This keeps the shuffle from landing
            // mid-cascade.
            if (Board.board.ParadoTickCount > 0.5f && Board.board.EstaTudoRealmenteParado()) {
                FazFuracaoQuandoTiverTudoParado = false;
                MasterAudio.PlaySound("sfx_power_tornado");
                Board.board.FazShuffle(0,ItemSprite.transform.position);
            }
        }
    }

    public void OnDisable() {
        Debug.Log("Disable");
    }

    private void Update() {
        // The "+" marks an empty power-up.
        labelQtde.text = PowerUpSave.Qtde > 0 ? PowerUpSave.Qtde.ToString() : "+";
        if (FazFuracaoQuandoTiverTudoParado) {
            // The UI block is renewed every frame while a whirlwind is pending, so input stays
            // blocked until FixedUpdate fires the shuffle.
            Main.main.SetBlockedUiTickCount(0.3f);
        }
        if (!Application.isPlaying) {
            name = "PowerUp_" + PowerUp;
        } else {
            
            
            if (LevelPowerUpBar.instance.ActivePowerUp == this) {
                // The IsTweening check stops the 1.1 scale-up from restarting every frame. The
                // branch below shrinks the icon back once it is no longer active.
                if (ItemSpriteRect.transform.localScale.x <= 1 && !DOTween.IsTweening(ItemSpriteRect)) {
                    ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3F).SetEase(Ease.OutBack);
                }
            } else if (ItemSpriteRect.transform.localScale.x >1 && !DOTween.IsTweening(ItemSpriteRect)) 
                ItemSpriteRect.transform.DOScale(Vector3.one, 0.3F).SetEase(Ease.InBack);
            
            
            
                      if (PowerUpSave.Qtde > 0) {
                // The ready tweens and sound start only on the transition to ready. Skipping the
                // sound while TimePlaying is below 0.5 keeps the level start silent when charges
                // already exist.
                if (!ReadyForUse && ItemSprite.enabled) {
                    ReadyForUse = true;
                    ActiveTween2 = PowerUpSprite.transform.DOLocalRotate(new Vector3(0, 0, -360), 16, RotateMode.FastBeyond360).SetLoops(-1, LoopType.Incremental).SetEase(Ease.Linear);
                    ActiveTween3 = ItemSpriteRect.DOScale(Vector3.one*1.1f, 1).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
                    
                    if (Board.board.Statistics.TimePlaying >= 0.5f) MasterAudio.PlaySound("sfx-powerupready");
                }
                
            } else {

                // Runs on every frame with a zero count.
                if (ActiveTween2 != null) {
                    ActiveTween2.Kill();
                }
                if (ActiveTween3 != null) {
                    ActiveTween3.Kill();
                }

                // The rotation and scale reset play once, when the count drops to zero.
                if (ReadyForUse) {
                    ReadyForUse = false;
                    PowerUpSprite.transform.DOLocalRotate(Vector3.zero, 2, RotateMode.FastBeyond360).SetEase(Ease.OutBack);
                    ItemSpriteRect.transform.DOScale(Vector3.one, 0.2F).SetEase(Ease.InBack);
                }
           
            }
        }
    }


    public void OnPointerDown(PointerEventData eventData) {

        // A locked power-up only shakes its lock icon.
        if (!PowerUpSave.Unlocked) {
            Locked.transform.DOShakeRotation(1f, 90, 10, 90);
            return;
        }
        
        // With cheats enabled, holding LeftControl adds one charge per press before the count
        // check.
        if (Main.main.IsCheatEnabled() && Input.GetKey(KeyCode.LeftControl)) {
            PowerUpSave.Qtde += 1;
        }
        if (PowerUpSave.Qtde < 1) return;
        
        
        // The whirlwind fires on press and is never dragged. The other types just enlarge the icon
        // as feedback.
        if (PowerUp == LevelPowerUps.Whirlwind) {
            if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
                LevelInterface.instance.formPowerUpUnlocked.Close();
            FazFuracao();
        } else ItemSpriteRect.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.3F).SetEase(Ease.OutBack);
    }


    public void OnBeginDrag(PointerEventData eventData) {
        if (LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
            LevelInterface.instance.formPowerUpUnlocked.Close();
        // An early return leaves Draging false, so OnEndDrag does nothing for these presses.
        if (PowerUp==LevelPowerUps.Whirlwind) return;
        if (PowerUpSave.Qtde < 1 || UsingPowerUp) return;
        // Marking this as active makes Update keep the icon enlarged while it is carried.
        LevelPowerUpBar.instance.ActivePowerUp = this;
        Draging = true;

        // Reparenting to GameCanvas and moving to the last sibling draws the icon above the bar
        // and the board while it is dragged.
        ItemSpriteRect.transform.SetParent(GameCanvas);

        ItemSpriteRect.transform.SetAsLastSibling();
    }


    public void FazFuracao() {
        // The charge is spent now, but the shuffle waits for FixedUpdate to see a still board.
        PowerUpSave.Qtde--;
        FazFuracaoQuandoTiverTudoParado = true;
        Main.main.SetBlockedUiTickCount(0.1f);
    }
    
    public void OnDrag(PointerEventData eventData) {
        if (PowerUp==LevelPowerUps.Whirlwind) return;
        if (PowerUpSave.Qtde < 1) return;
        // Converts the pointer to a world point on GameCanvas's plane. If the conversion fails,
        // the icon stays where it was for that event.
        if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GameCanvas, eventData.position, eventData.pressEventCamera, 
            out globalMousePos)) {
            ItemSpriteRect.transform.position = globalMousePos;
        }

        
        
      
        Draging = true;
        
      HideHelp();

        // With the zero offset set in Awake, this line leaves the position unchanged.
        transform.position += DragOffSet;

    }

    public void OnEndDrag(PointerEventData eventData) {
        if (!Draging) return;
        LevelPowerUpBar.instance.ActivePowerUp = null;
        Draging = false;
        // Each attack needs at least one entry in TokensAfetados. With none, the icon just returns
        // and no charge is spent.
        switch (PowerUp) {
            case LevelPowerUps.Sword:
                if (LevelPowerUpBar.instance.TokensAfetados.Count > 0) {
                    StartCoroutine(UseSword());
                } else BackToStartPosition();
                break;
            case LevelPowerUps.Whirlwind:
                BackToStartPosition();
                break;
            case LevelPowerUps.Club:
                if (LevelPowerUpBar.instance.TokensAfetados.Count>0) {
                    StartCoroutine(UseClub());
                } else BackToStartPosition();
                break;
            case LevelPowerUps.Lightning:
                if (LevelPowerUpBar.instance.TokensAfetados.Count>0) {
                    StartCoroutine(UseLightning());
                } else BackToStartPosition();
                break;
            default:
                // Any other LevelPowerUps value throws.
                throw new ArgumentOutOfRangeException();
        }
    }

    IEnumerator UseLightning() {
        UsingPowerUp = true;
        // The charge is spent before any animation.
        PowerUpSave.Qtde--;
        MasterAudio.PlaySound("sfx_lightning");
       
        
        // Copies the list so the loops below work on a fixed set of tokens for the whole
        // coroutine.
        var ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);
        
        foreach (var k in ToKill) {
            k.SetBlocked("Lightning");
        }


        transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.2F).SetLoops(4, LoopType.Yoyo).SetEase(Ease.InOutBounce);


        // Spawns the bolt from the pool at the icon, offset by Translate(10,-20). It is despawned
        // at the end.
        Transform Raio = PoolManager.Pools["BoardItems"].Spawn("Lightning", ItemSprite.transform.position.Translate(10,-20),
            Quaternion.identity);

        // The first strike goes to the last listed token and, after a 0.05s delay, back to the
        // icon.
        Raio.transform.DOMove(ToKill[ToKill.Count - 1].transform.position, 0.05f).SetEase(Ease.InOutSine);
        
        Raio.transform.DOMove(ItemSprite.transform.position.Translate(10,-20), 0.05f).SetEase(Ease.InOutSine).
            SetDelay(0.05f);
        
        yield return new WaitForSeconds(0.1f);
        // The bolt then hops through the tokens in reverse order, 0.06s apart. Three tokens take
        // about 0.18s.
        for (int i = ToKill.Count-1; i >=0; i--) {
            var token = ToKill[i];
            
            Raio.transform.DOMove(token.transform.position, 0.05f).SetEase(Ease.InOutSine).OnComplete(() => {
                PoolManager.Pools["BoardItems"].Spawn("Smoke", token.transform.position.Translate(10,-20),
                    Quaternion.identity);

                    // Only tokens whose PresoPattern is None are shrunk to zero. The others stay
                    // visible for Mata.
                    if (token.PresoPattern == TabObstacle.None)
                        token.transform.DOScale(new Vector3(0, 0, 1), 1.5f);
                
            });
            yield return new WaitForSeconds(0.06f);
        }
        
        BackToStartPosition();
        // Mata runs on every token only after all the hops have been scheduled.
        foreach (var token in ToKill) {
            token.Mata(1, true, false);
        }
        
        yield return new WaitForSeconds(1f);
        
        // The bolt returns to the pool one second after the last hop.
        PoolManager.Pools["BoardItems"].Despawn(Raio.transform);
        UsingPowerUp = false;
        Main.main.player.SaveData.GetTrophySave(15).Value++;
    }
    IEnumerator UseClub() {
        
        UsingPowerUp = true;
        PowerUpSave.Qtde--;
        var ToKill = new List<Token>();
     
        
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);


        // SetRelative makes this a lift of (200,70) from the icon's current spot, the wind-up
        // before the first swing.
        ItemSprite.transform.DOLocalMove(new Vector3(200,70, 0),0.3f).SetRelative();


        yield return new WaitForSeconds(0.3f);
        
        foreach (var tokenToKill in ToKill) {
            bool FicaTentando = true;
            // The obstacle state before any hit, used below to decide whether to swing again.
            var oldPresoPattern = tokenToKill.PresoPattern;
            while (FicaTentando) {


                ItemSpriteRect.transform.DOLocalRotate(
                    new Vector3(0, 0, 120), 0.3f, RotateMode.Fast)
                    .SetEase(Ease.OutBounce); 
                    
                // BoardToInterfacePos maps the token's board position, offset by (20,40), into
                // interface space for the icon.
                ItemSpriteRect.transform.DOMove(Board.board.BoardToInterfacePos(tokenToKill.transform.position.Translate(20,40)),0.3f);
                MasterAudio.PlaySound("sfx_whoosh");
               
                yield return new WaitForSeconds(0.3f);

                // Resets NaoPodeChecarQuebraAgora to 0 before the break call. QuebraSeTiverAlgo
                // runs only when CheckPreso returns false.
                tokenToKill.AnexadoEm.NaoPodeChecarQuebraAgora = 0;
                if (!tokenToKill.AnexadoEm.Token.CheckPreso()) tokenToKill.AnexadoEm.QuebraSeTiverAlgo();

                // StoneLava tokens get Mata directly on each hit.
                if (tokenToKill.Info.TipoToken == TipoToken.StoneLava)
                    tokenToKill.Mata(1, true, true);
                MasterAudio.PlaySound("sfx_club");
                MasterAudio.PlaySound("sfx_hammer");

                ItemSpriteRect.transform.DOLocalRotate(
                    Vector3.zero, 0.2f, RotateMode.Fast)
                    .SetDelay(0.1f)
                    .SetEase(Ease.OutSine);

                yield return new WaitForSeconds(0.5f);
                // If AnexadoEm is null after the hit, the club moves on to the next token.
                if (tokenToKill.AnexadoEm != null) {

                    // Hits repeat while the token started under an obstacle other than None or
                    // Chain and still has one, or while its TipoToken is Stone or later, or Rock.
                    // A token that started Chained and is not stone-like gets exactly one hit.
                    FicaTentando = (oldPresoPattern != TabObstacle.None
                                    && oldPresoPattern != TabObstacle.Chain
                                    && tokenToKill.PresoPattern != TabObstacle.None)
                                   || tokenToKill.Info.TipoToken >= TipoToken.Stone
                                   || tokenToKill.Info.TipoToken == TipoToken.Rock;

                } else FicaTentando = false;
            }
        }

        yield return new WaitForSeconds(0.5f);

        BackToStartPosition();
        UsingPowerUp = false;
    }

    public IEnumerator UseSword() {
        
        UsingPowerUp = true;
        PowerUpSave.Qtde--;
        var ToKill = new List<Token>();
        ToKill.AddRange(LevelPowerUpBar.instance.TokensAfetados);

        // Lifts the icon by (200,70), the same wind-up the club uses.
        ItemSprite.transform.DOLocalMove(new Vector3(200,70, 0),0.3f).SetRelative();
        
        yield return new WaitForSeconds(0.3f);
        
        foreach (var tokenToKill in ToKill) {
            
            ItemSpriteRect.transform.DOLocalRotate(
                    new Vector3(0, 0, 210), 0.3f, RotateMode.Fast)
                .SetEase(Ease.OutBounce); 
            
            // The sword rises to 150 above the token, then drops to 50 above it after 0.3s. This
            // forms the strike arc.
            ItemSpriteRect.transform.DOMove(Board.board.BoardToInterfacePos(tokenToKill.transform.position.Translate(0,150)),0.3f);
            ItemSpriteRect.transform.DOMove(Board.board.BoardToInterfacePos(tokenToKill.transform.position.Translate(0,50)),0.3f).SetDelay(0.3f);
            MasterAudio.PlaySound("sfx_whoosh");
           
            yield return new WaitForSeconds(0.5f);
            
            // Sparks appear at 0.5s, and Mata follows 0.1s later. With the final wait, each token
            // takes about 1.1s.
            PoolManager.Pools["BoardItems"].Spawn("CFX2_SparksHit", tokenToKill.transform.position, Quaternion.identity);

            yield return new WaitForSeconds(0.1f);
            
            ItemSpriteRect.transform.DOMove(Board.board.BoardToInterfacePos(tokenToKill.transform.position.Translate(50,200)),0.3f);
            tokenToKill.Mata(1, true, true);
            MasterAudio.PlaySound("sfx_sword");
            yield return new WaitForSeconds(0.5f);
        }


        ItemSpriteRect.transform.DOLocalRotate(
            Vector3.zero, 0.2f, RotateMode.Fast)
            .SetDelay(0.1f)
            .SetEase(Ease.OutSine);

        yield return new WaitForSeconds(0.5f);

        // Runs after the rotation reset has had time to play.
        BackToStartPosition();
        UsingPowerUp = false;
        Main.main.player.SaveData.GetTrophySave(6).Value++;
    }


    void BackToStartPosition() {
        // Restores the bar parent first. DOMove works in world space, so the tween still ends at
        // startPosition.
        ItemSpriteRect.transform.SetParent(OldCanvas);

        
        ItemSpriteRect.transform.DOMove(startPosition,0.5f).SetEase(Ease.InOutSine);
    }

    public void OnPointerEnter(PointerEventData eventData) {

        // Help shows only when not dragging, when the shared panel is hidden, and when this
        // power-up is ready.
        if (!Draging && !LevelPowerUpBar.instance.Help.gameObject.activeSelf && ReadyForUse) {
            LevelPowerUpBar.instance.Help.gameObject.SetActive(true);
            LevelPowerUpBar.instance.Help.alpha = 0;
            // The panel goes 75 below the icon when its y is above -300, otherwise 85 above it. It
            // keeps its own x and uses z -1.
            LevelPowerUpBar.instance.Help.transform.position = transform.position.y > -300
                ? new Vector3(LevelPowerUpBar.instance.Help.transform.position.x, transform.position.y - 75, -1)
                : new Vector3(LevelPowerUpBar.instance.Help.transform.position.x, transform.position.y + 85, -1);


            // Fades the panel from 0 to 0.95 alpha over 0.3s.
            DOTween.To(() => LevelPowerUpBar.instance.Help.alpha, x => LevelPowerUpBar.instance.Help.alpha = x, 0.95f,0.3f);
            switch (PowerUp) {
                case LevelPowerUps.Sword:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation( "help_sword_mouseover");
                    break;
                case LevelPowerUps.Whirlwind:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation( "help_whirlwind_mouseover");
                    break;
                case LevelPowerUps.Club:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation( "help_club_mouseover");
                    break;
                case LevelPowerUps.Lightning:
                    LevelPowerUpBar.instance.HelpDescription.text = LocalizationManager.GetTranslation( "help_lightning_mouseover");
                    break;
                
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }


    }

    public void OnPointerExit(PointerEventData eventData) {
        HideHelp();

    }


    /// <summary>
    /// Static because the Help panel is shared by every power-up. DOKill stops a running fade
    /// before the panel is hidden.
    /// </summary>
    static void HideHelp() {
        if (LevelPowerUpBar.instance.Help.gameObject.activeSelf) {
            LevelPowerUpBar.instance.Help.DOKill();
            LevelPowerUpBar.instance.Help.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Passes this button to the purchase form.
    /// </summary>
    public void BuyMore() {
        LevelInterface.instance.formBuyPowerUp.Show(this);
    }

    public bool UnlockingNow = false;

    /// <summary>
    /// Plays a timed reveal. The sprite and fill fade in at 1s, the lock pulses at 2s, fades from
    /// 3s and is then deactivated, and the count badge fades in from 4s. The label's parent needs a
    /// CanvasGroup for that last fade.
    /// </summary>
    public void ShowUnlock() {
        
        labelQtde.transform.parent.gameObject.SetActive(true);
        labelQtde.transform.parent.gameObject.GetComponent<CanvasGroup>().alpha = 0;
        Locked.gameObject.SetActive(true);
        Locked.transform.DOScale(Vector3.one*1.2f, 1).SetEase(Ease.OutBounce).SetDelay(2);
        Locked.DOFade(0, 1f).SetDelay(3).OnComplete(() => Locked.gameObject.SetActive(false));
        labelQtde.transform.parent.gameObject.GetComponent<CanvasGroup>().DOFade(1, 1f).SetDelay(4);
        ItemSprite.enabled = true;
        ItemSprite.color = new Color(1,1,1,0);
        ItemSprite.DOFade(1, 1f).SetDelay(1);
        PowerFill.gameObject.SetActive(true);
        PowerFill.color = new Color(1,1,1,0);


        PowerFill.DOFade(1, 1f).SetDelay(1);
    }
}
