/*
 * Manages one cell of a puzzle grid. The cell holds at most one Token, draws its tile, border and
 * overlay sprites, and decides whether pieces may fall or slide into it. The Board owns all cells,
 * addressed as Tabs[Coluna, Linha], and each cell queries its neighbours through Board.board. Init
 * is called once after pool spawn (OnSpawned) to place the cell and optionally restore a saved
 * token. From then on FixedUpdate refills empty spawn cells and keeps sprite visibility and
 * colours in step with the lock state. Update moves tokens through linked portals and handles
 * editor hotkeys. QuebraSeTiverAlgo, KillSpecialTokenIfPossible and UnlockLock apply damage,
 * collect tiles and open locked areas.
 */
using System.Collections;
using DarkTonic.MasterAudio;
using DG.Tweening;
using PathologicalGames;
using TMPro;
using UnityEngine;
using UnityEngine.Timeline;
using Random = UnityEngine.Random;
using UIButton = UnityEngine.UI.Button;

public class BoardTab : MonoBehaviour
{
    [Header("Editor")] public _2dxFX_GoldFX GoldEffect;
    public SpriteRenderer SpriteTokenGold;
    public SpriteRenderer SpriteTokenGoldCover;

    public SpriteRenderer TabSprite;
    public SpriteRenderer border1Sprite;
    public SpriteRenderer border2Sprite;
    public SpriteRenderer border3Sprite;
    public SpriteRenderer border4Sprite;
    public SpriteRenderer spriteFocused;
    public TextMeshPro labelEmptyEditor;
    public TextMeshPro labelNoSpawnEditor;
    public TextMeshPro EditorLabel;

    public SpriteRenderer PortalINSprite;
    public SpriteRenderer PortalOUTSprite;
    public TextMeshPro PortalOUTLabel;
    public TextMeshPro PortalInLabel;

    /// <summary>
    /// Portal numbers, where -1 means none. A cell with PortalIN n sends its token to the first
    /// cell found whose PortalOUT is also n.
    /// </summary>
    public int PortalIN = -1;
    public int PortalOUT = -1;

    public Sprite TabSprite1;
    public Sprite TabSprite2;
    public Sprite CurrentTileSprite;

    /// <summary>
    /// Seconds during which nothing may fall into this cell. A portal transfer sets it to 0.2, and
    /// FixedUpdate counts it down to zero or just below. While it is positive, PodeCairAqui and the
    /// column scan in PodeReceberEscorrendoLaterais both refuse.
    /// </summary>
    [Header("Config")] public float FallBlockedTickCount = 0;
    /// <summary>
    /// Per-cell random delay before a spawn cell may produce a level item. It is re-rolled in
    /// FixedUpdate whenever it drops below zero.
    /// </summary>
    public float SpawnLevelitemTickCount = 0;
    /// <summary>
    /// Cooldown in seconds after a break. QuebraSeTiverAlgo sets it to 1 and ignores further hits
    /// while it is positive. FixedUpdate lowers it every step with no floor, so it keeps going
    /// negative while idle.
    /// </summary>
    public float NaoPodeChecarQuebraAgora = 0;

    [Header("Runtime")] public Transform CachedTransform;

    public Board Board;

    [SerializeField] private Token _token;

    private string _border1;

    private string _border2;

    /// <summary>
    /// Rows grow downward, so Top is Linha - 1 and Down is Linha + 1. Cells off the grid come back
    /// from BoardTabinColunaLinha.
    /// </summary>
    public BoardTab Left => Board.board.BoardTabinColunaLinha(Coluna - 1, Linha);
    public BoardTab TopLeft => Board.board.BoardTabinColunaLinha(Coluna - 1, Linha - 1);
    public BoardTab Right => Board.board.BoardTabinColunaLinha(Coluna + 1, Linha);

    public BoardTab TopRight => Board.board.BoardTabinColunaLinha(Coluna + 1, Linha - 1);

    public BoardTab Top => Board.board.BoardTabinColunaLinha(Coluna, Linha - 1);
    public BoardTab Down => Board.board.BoardTabinColunaLinha(Coluna, Linha + 1);

    public BoardTab DownLeft => Board.board.BoardTabinColunaLinha(Coluna - 1, Linha + 1);

    public BoardTab DownRight => Board.board.BoardTabinColunaLinha(Coluna + 1, Linha + 1);

    public Token Token
    {
        get => _token;
        set => _token = value;
    }

    public bool NoSpawn;
    public bool Wood;

    public bool Spawn { get; set; }

    private bool _visible;
    public Color OldColor;
    public BoardTab PortalDestino;
    public BoardTab PortalOrigem;

    /// <summary>
    /// The stored value is ANDed with CanBeEdited, so a cell on the outer ring never becomes
    /// visible. In editor mode the renderer always stays on and hidden cells show the "tab_grid"
    /// sprite. In play mode the renderer follows the flag.
    /// </summary>
    public bool Visible
    {
        get => _visible;
        set
        {
            _visible = CanBeEdited() && value;
            if (Board.board.EditorMode)
            {
                TabSprite.sprite = _visible ? getTileSprite() : Board.board.getTokenSprite("tab_grid");
                TabSprite.GetComponent<Renderer>().enabled = true;
            }
            else
                TabSprite.GetComponent<Renderer>().enabled = _visible;
        }
    }

    /// <summary>
    /// Checkerboard: TabSprite1 when Linha + Coluna is even, TabSprite2 when it is odd. For example
    /// (0,0) gives TabSprite1, (1,0) gives TabSprite2 and (1,1) gives TabSprite1.
    /// </summary>
    private Sprite getTileSprite()
    {
        if (Linha % 2 == 0)
        {
            if (Coluna % 2 != 0)
                return TabSprite2;
            else
                return TabSprite1;
        }
        else
        {
            if (Coluna % 2 != 0)
                return TabSprite1;
            else
                return TabSprite2;
        }
    }

    /// <summary>
    /// The four Quina setters only ever add a corner border, through AddBorder, when set to true.
    /// Setting them to false clears the flag but leaves any sprite already shown.
    /// </summary>
    public bool Quina1
    {
        get => _quina1;
        set
        {
            _quina1 = value;
            if (_quina1)
                AddBorder("b5");
        }
    }

    public bool Quina2
    {
        get => _quina2;
        set
        {
            _quina2 = value;
            if (_quina2)
                AddBorder("b6");
        }
    }

    public bool Quina3
    {
        get => _quina3;
        set
        {
            _quina3 = value;
            if (_quina3)
                AddBorder("b7");
        }
    }

    public bool Quina4
    {
        get => _quina4;
        set
        {
            _quina4 = value;
            if (_quina4)
                AddBorder("b8");
        }
    }


    /// <summary>
    /// A non-empty Border1 replaces the tile sprite itself with the named sprite and forces it to
    /// render. An empty one restores the grid sprite (editor, hidden cell) or the checkerboard
    /// tile.
    /// </summary>
    public string Border1
    {
        get => _border1;
        set
        {
            _border1 = value;
            if (_border1 != "")
            {
                TabSprite.sprite = Board.board.getTokenSprite(_border1);
                TabSprite.GetComponent<Renderer>().enabled = true;
            }
            else if (Board.board.EditorMode && !Visible)
                TabSprite.sprite = Board.board.getTokenSprite("tab_grid");
            else
                TabSprite.sprite = getTileSprite();
        }
    }


    /// <summary>
    /// Border2 is drawn on border1Sprite, the same renderer AddBorder fills first, so the two share
    /// a slot.
    /// </summary>
    public string Border2
    {
        get => _border2;
        set
        {
            _border2 = value;
            if (_border2 != "")
            {
                border1Sprite.sprite = Board.board.getTokenSprite(_border2);
                border1Sprite.gameObject.SetActive(true);
            }
            else
                border1Sprite.gameObject.SetActive(false);
        }
    }

    private bool _quina1;

    private bool _quina2;

    private bool _quina3;

    private bool _quina4;

    public int GoldTile;
    public int Coluna;
    public int Linha;
    public int Locked;
    public bool Emptyatstart = false;

    /// <summary>
    /// Static shortcut. The focused cell is stored on the single Board, so only one cell across the
    /// board is focused at a time.
    /// </summary>
    public static BoardTab TabFocused
    {
        get => Board.board.TabFocused;
        set => Board.board.TabFocused = value;
    }

    public bool Grass;

    /// <summary>
    /// Puts the named sprite into the first inactive slot, checked in order border1 to border4. An
    /// empty name is ignored, and once all four slots are active further borders are dropped.
    /// </summary>
    public void AddBorder(string _border)
    {
        if (!border1Sprite.gameObject.activeSelf)
        {
            if (_border != "")
            {
                border1Sprite.sprite = Board.board.getTokenSprite(_border);
                border1Sprite.gameObject.SetActive(true);
            }
        }
        else if (!border2Sprite.gameObject.activeSelf && _border != "")
        {
            border2Sprite.sprite = Board.board.getTokenSprite(_border);
            border2Sprite.gameObject.SetActive(true);
        }
        else if (!border3Sprite.gameObject.activeSelf && _border != "")
        {
            border3Sprite.sprite = Board.board.getTokenSprite(_border);
            border3Sprite.gameObject.SetActive(true);
        }
        else if (!border4Sprite.gameObject.activeSelf && _border != "")
        {
            border4Sprite.sprite = Board.board.getTokenSprite(_border);
            border4Sprite.gameObject.SetActive(true);
        }
    }


    private void Awake()
    {
        CachedTransform = transform;
    }

    private void Start()
    {
    }

    public void OnDisable()
    {
    }

    /// <summary>
    /// In this branch F flips TokenFixo only on the focused cell that holds a token.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
            if ((TabFocused == this) && Token)
                Token.TokenFixo = !Token.TokenFixo;

        PortalOUTSprite.gameObject.SetActive(PortalOUT >= 0);
        PortalINSprite.gameObject.SetActive(PortalIN >= 0);

        if (Board.board.Editor)
        {
            PortalOUTLabel.text = PortalOUT.ToString();
            PortalInLabel.text = PortalIN.ToString();
            PortalOUTLabel.gameObject.SetActive(true);
            PortalInLabel.gameObject.SetActive(true);
            // Editor hotkeys step only the portal numbers already set, which means values above
            // -1. Stepping a 0 down gives -1, which removes that portal.
            if (Input.GetKeyDown(KeyCode.Plus) || Input.GetKeyDown(KeyCode.KeypadPlus) ||
                Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (TabFocused == this)
                {
                    if (PortalIN > -1)
                        PortalIN++;
                    if (PortalOUT > -1)
                        PortalOUT++;
                }
            }

            if (Input.GetKeyDown(KeyCode.Minus) || Input.GetKeyDown(KeyCode.KeypadMinus) ||
                Input.GetKeyDown(KeyCode.DownArrow))
            {
                if (TabFocused == this)
                {
                    if (PortalIN > -1)
                        PortalIN--;
                    if (PortalOUT > -1)
                        PortalOUT--;
                }
            }
        }

        // The link is searched only while PortalDestino is null. Once found it stays cached, so
        // later renumbering does not relink. The exit also records this cell as its PortalOrigem.
        if (PortalIN >= 0 && PortalDestino == null)
        {
            foreach (BoardTab tabTemp in Board.board.Tabs)
                if (tabTemp.PortalOUT == PortalIN)
                {
                    PortalDestino = tabTemp;
                    PortalDestino.PortalOrigem = this;
                    break;
                }
        }

        // This condition is re-tested every frame until the token leaves. The destination's
        // FallBlockedTickCount keeps other pieces from dropping into the exit during the roughly
        // 0.1 s two-stage tween.
        if (PortalIN >= 0 && PortalDestino != null && Token &&
            Token.PodeCair() && PortalDestino.Token == null)
        {
            PortalDestino.FallBlockedTickCount = 0.2f;
            Token.AnimandoTween = true;
            // Stage one moves and shrinks the token toward a point offset from this cell over 0.05
            // s. Stage two teleports it next to the exit at zero scale and grows it back over 0.05
            // s. Only then does AnexadoEm hand it to the destination.
            Token.transform.DOMove(transform.position.Translate(0, -50), 0.05f);
            Token.transform.DOScale(Vector3.zero, 0.05f).OnComplete(() =>
            {
                Token.transform.position = PortalDestino.transform.position.Translate(0, 50);
                Token.transform.localScale = Vector3.zero;
                Token.transform.DOScale(Vector3.one, 0.05f).OnComplete(() =>
                {
                    Token.AnimandoTween = false;
                    Token.AnexadoEm = PortalDestino;
                }).SetEase(Ease.InSine);
            });
        }
    }

    /// <summary>
    /// Runs per physics step: cooldowns, visibility of the tile, gold and grass overlays, then
    /// automatic refill, colour sync and editor labels.
    /// </summary>
    private void FixedUpdate()
    {
        NaoPodeChecarQuebraAgora -= Time.fixedDeltaTime;

        CheckFocoPoder();
        // The tile stays shown for hidden or locked cells if they carry a border, so outlines
        // around locked areas remain drawn.
        TabSprite.gameObject.SetActive(!IsInvisibleOrLocked() || Border1 != "" || Border2 != "");
        SpriteTokenGold.gameObject.SetActive((GoldTile > 0) && !IsInvisibleOrLocked());
        SpriteTokenGoldCover.gameObject.SetActive((Grass) && !IsInvisibleOrLocked());
        if (Token)
            Token.gameObject.SetActive(!IsInvisibleOrLocked());

        if (FallBlockedTickCount > 0)
            FallBlockedTickCount -= Time.fixedDeltaTime;


        if (Spawn)
        {
            //Levelitem

            if (SpawnLevelitemTickCount < 0)
                SpawnLevelitemTickCount = Random.Range(0f, .3f);
            // Time.deltaTime read inside FixedUpdate returns the fixed step. With a roll of 0.2
            // and a 0.02 step, the value reaches zero after 10 steps.
            SpawnLevelitemTickCount -= Time.deltaTime;
        }


        // An empty spawn cell tries a level item only when the board is under MaxLevelItems, more
        // than 2 time units have passed since the last one, its own delay has expired and
        // SpawnLevelItemMinSpawn has reached zero. Any failure falls back to a normal token.
        if (Board.SpawnActive)
        {
            if (Spawn && Token == null)
            {
                if (Board.board.Info.MaxLevelItems > Board.board.LevelItemsList.Count &&
                    Board.board.LastLevelItemTickCount > 2)
                {
                    if (SpawnLevelitemTickCount <= 0 && Board.board.SpawnLevelItemMinSpawn <= 0 &&
                        SpawnTokenLevelItem())
                    {
                        Board.board.LastLevelItemTickCount = 0;
                        // Returning here skips UpdateColors and the editor labels for this one
                        // step only.
                        return;
                    }
                    else
                    {
                        SpawnToken(true, TipoToken.Token);
                    }
                }
                else
                {
                    SpawnToken(true, TipoToken.Token);
                    // Only the branch that skips level items asks the board to re-run falls right
                    // after spawning.
                    Board.board.VerificaQuedas();
                }
            }
        }

        UpdateColors();
        if (Board.EditorMode)
        {
            labelNoSpawnEditor.gameObject.SetActive(NoSpawn);
            labelEmptyEditor.gameObject.SetActive(Emptyatstart);
            EditorLabel.gameObject.SetActive(Locked > 0);
            EditorLabel.text = Locked.ToString();
        }
    }

    /// <summary>
    /// Returns false for a key token, for a visible cell with Locked 0, and for a visible cell
    /// whose Locked group has had its board key flag cleared; hidden cells and cells of a group
    /// still locked return true.
    /// </summary>
    public bool IsInvisibleOrLocked()
    {
        if ((Token != null) && (Token.Info.TipoToken >= TipoToken.Key1) && (Token.Info.TipoToken <= TipoToken.Key4))
            return false;
        if (Visible &&
            ((Locked == 1 && !Board.board.Key1Locked) || (Locked == 2 && !Board.board.Key2Locked) ||
             (Locked == 3 && !Board.board.Key3Locked) || (Locked == 4 && !Board.board.Key4Locked)))
            return false;
        if (!Visible)
            return true;
        return Locked != 0;
    }

    /// <summary>
    /// Propagates TabSprite's colour, including alpha, to every overlay and to the token's Rock and
    /// Key sprites. It does so only when the colour changed since the last call, so tweens of
    /// TabSprite.color in FadeIn and FadeOut drive the whole cell.
    /// </summary>
    private void UpdateColors()
    {
        if (TabSprite.color != OldColor)
        {
            SpriteTokenGold.color = TabSprite.color;
            SpriteTokenGoldCover.color = TabSprite.color;
            border1Sprite.color = TabSprite.color;
            border2Sprite.color = TabSprite.color;
            border3Sprite.color = TabSprite.color;
            border4Sprite.color = TabSprite.color;
            spriteFocused.color = TabSprite.color;
            PortalOUTSprite.color = TabSprite.color;
            PortalINSprite.color = TabSprite.color;
            if (Token)
            {
                Token.Rock.color = TabSprite.color;
                Token.Key.color = TabSprite.color;
            }

            OldColor = TabSprite.color;
        }
    }

    /// <summary>
    /// Tries objectives in an order shuffled by a System.Random seeded with whole seconds of
    /// Time.time, so calls within the same second see the same order. For each unfinished LevelItem
    /// objective it counts matching items already on the board by sprite name. It spawns one only
    /// if completed plus on board is still below Qtde. For example, Qtde 5, completed 3 and 2 on
    /// board spawns nothing.
    /// </summary>
    private bool SpawnTokenLevelItem()
    {
        var seed = (int) Time.time;
        LevelObjectives.instance.Objectives.Shuffle(new System.Random(seed));
        foreach (LevelObjective _objectiveTemp in LevelObjectives.instance.Objectives)
        {
            if (_objectiveTemp.ObjectiveType == ObjectiveType.LevelItem)
            {
                BoardLevelItem _objectiveItem = _objectiveTemp.ObjectiveItem;
                if (_objectiveItem.QtdeCompleted < _objectiveItem.Qtde)
                {
                    int LevelItemsOnBoardQtde = 0;
                    for (int a = 0; a < Board.board.LevelItemsList.Count; a++)
                    {
                        if (Board.board.LevelItemsList[a].ItemSprite.sprite.name == _objectiveItem.Item)
                            LevelItemsOnBoardQtde++;
                    }

                    if (_objectiveItem.QtdeCompleted + LevelItemsOnBoardQtde < _objectiveItem.Qtde)
                    {
                        SpawnToken(true, TipoToken.LevelItem, Board.board.LevelItemSprite(_objectiveItem.Item));
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Outside the editor, this clears a leftover focus highlight once the board reports no token
    /// in focus.
    /// </summary>
    private void CheckFocoPoder()
    {
        if (!Board.board.EditorMode)
            if (!Board.board.TokenEmFoco && spriteFocused.gameObject.activeSelf)
                spriteFocused.gameObject.SetActive(false);
    }

    /// <summary>
    /// Any current token is despawned first, so a cell never holds two. During play each spawn
    /// lowers SpawnLevelItemMinSpawn, which gates level-item spawning in FixedUpdate. Visible is
    /// forced true, still subject to CanBeEdited.
    /// </summary>
    public Token SpawnToken(bool FadeIn, TipoToken _tipo, Sprite LevelItemSprite = null)
    {
        if (Token)
            Token.Despawn();
        if (Board.board.isPlaying())
            Board.board.SpawnLevelItemMinSpawn--;
        Visible = true;
        Board.board.LastSpawnTickCount = 0;
        PoolManager.Pools["BoardItems"].Spawn("Token").GetComponent<Token>().Init(this, FadeIn, _tipo, LevelItemSprite);
        // Returns the Token property rather than the spawned token, so the caller gets whatever
        // Init attached to this cell.
        return Token;
    }

    /// <summary>
    /// Resets the pooled cell to a blank, hidden state. Board is assigned first because the Border
    /// and Visible setters read the board.
    /// </summary>
    public void Init(Board _board, int _coluna, int _linha)
    {
        Board = _board;
        Coluna = _coluna;
        Linha = _linha;
        Border1 = "";
        Border2 = "";
        border2Sprite.gameObject.SetActive(false);
        Emptyatstart = false;
        GoldTile = 0;
        Visible = false;
        NoSpawn = false;
        // Y is inverted against row 13. With TabHeight 1, Linha 0 sits at y 13 and Linha 4 at y 9,
        // matching rows that grow downward.
        transform.localPosition = new Vector3(Board.Info.TabWidth * Coluna, Board.Info.TabHeight * (13 - Linha), 1);
        name = "Tab" + Coluna + "_" + Linha;

        // In play mode the tile starts fully transparent and appears through FadeIn.
        if (!Board.board.EditorMode)
            TabSprite.color = new Color(1, 1, 1, 0);
        Configure();
    }

    /// <summary>
    /// Builds on the blank Init, then applies the saved flags. Configure runs again because
    /// GoldTile changed after the first call.
    /// </summary>
    public void Init(Board _board, BoardTabSave _save)
    {
        Init(_board, _save.Coluna, _save.Linha);
        Emptyatstart = _save.EmptyAtStart;
        GoldTile = _save.TokenSpecial;
        // Saved value 2 is folded into 1, so at runtime GoldTile is 0 or 1 after loading.
        if ((GoldTile == 2))
            GoldTile = 1;
        Visible = true;
        NoSpawn = _save.NoSpawn;
        Configure();
        // Each saved type is checked independently. A later match would call SpawnToken again and
        // despawn the token made by an earlier one.
        if (_save.TipoToken == TipoToken.LevelItem)
        {
            SpawnToken(false, TipoToken.LevelItem, Board.board.LevelItemSprite(_save.Token));
        }

        if (_save.TipoToken == TipoToken.Rock)
        {
            SpawnToken(false, TipoToken.Rock);
        }

        if (_save.TipoToken == TipoToken.Earth)
        {
            Token token = SpawnToken(false, TipoToken.Earth);
            // For earth variants a saved sprite name overrides the default. A type saved as plain
            // Earth but with sprite "earth_gold_nugget" is promoted to EarthGoldNugget after
            // spawning.
            if (_save.Token != "")
                token.tokenSprite.sprite = Board.board.getTokenSprite(_save.Token);

            if (_save.Token == "earth_gold_nugget")
                token.Info.TipoToken =
                    TipoToken.EarthGoldNugget;
        }

        if (_save.TipoToken == TipoToken.EarthGoldNugget)
        {
            Token token = SpawnToken(false, TipoToken.EarthGoldNugget);
            if (_save.Token != "")
                token.tokenSprite.sprite = Board.board.getTokenSprite(_save.Token);
        }

        if (_save.TipoToken == TipoToken.EarthTNTBarrel)
        {
            Token token = SpawnToken(false, TipoToken.EarthTNTBarrel);
            if (_save.Token != "")
                token.tokenSprite.sprite = Board.board.getTokenSprite(_save.Token);
        }

        if (_save.TipoToken == TipoToken.EarthDynamite)
        {
            Token token = SpawnToken(false, TipoToken.EarthDynamite);
            if (_save.Token != "")
                token.tokenSprite.sprite = Board.board.getTokenSprite(_save.Token);
        }

        if (_save.TipoToken == TipoToken.EarthBomb)
        {
            Token token = SpawnToken(false, TipoToken.EarthBomb);
            if (_save.Token != "")
                token.tokenSprite.sprite = Board.board.getTokenSprite(_save.Token);
        }

        if (_save.TipoToken == TipoToken.StoneLava)
        {
            SpawnToken(false, TipoToken.StoneLava);
        }

        if (_save.TipoToken == TipoToken.Box)
        {
            SpawnToken(false, TipoToken.Box);
        }

        if (_save.TipoToken == TipoToken.Imp)
        {
            SpawnToken(false, TipoToken.Imp);
        }


        if (_save.TipoToken == TipoToken.Metal)
        {
            SpawnToken(false, TipoToken.Metal);
        }

        if (_save.TipoToken == TipoToken.PowerUp_Dynamite)
        {
            SpawnToken(false, TipoToken.PowerUp_Dynamite);
        }

        if (_save.TipoToken == TipoToken.PowerUp_Bomb)
        {
            SpawnToken(false, TipoToken.PowerUp_Bomb);
        }

        if (_save.TipoToken == TipoToken.PowerUp_TNTBarrel)
        {
            SpawnToken(false, TipoToken.PowerUp_TNTBarrel);
        }

        if (_save.TipoToken == TipoToken.Key1)
        {
            SpawnToken(false, TipoToken.Key1);
        }

        if (_save.TipoToken == TipoToken.Key2)
        {
            SpawnToken(false, TipoToken.Key2);
        }

        if (_save.TipoToken == TipoToken.Key3)
        {
            SpawnToken(false, TipoToken.Key3);
        }

        if (_save.TipoToken == TipoToken.Key4)
        {
            SpawnToken(false, TipoToken.Key4);
        }

        if (_save.TipoToken == TipoToken.Lock1)
        {
            SpawnToken(false, TipoToken.Lock1);
        }

        if (_save.TipoToken == TipoToken.Lock2)
        {
            SpawnToken(false, TipoToken.Lock2);
        }

        if (_save.TipoToken == TipoToken.Lock3)
        {
            SpawnToken(false, TipoToken.Lock3);
        }

        if (_save.TipoToken == TipoToken.Lock4)
        {
            SpawnToken(false, TipoToken.Lock4);
        }

        // A plain token first takes the saved type, then is set again: the saved type if fixed, or
        // "" if not, before TokenFixo is stored.
        if (_save.TipoToken == TipoToken.Token && _save.PresoPattern == TabObstacle.None)
        {
            SpawnToken(false, TipoToken.Token);
            Token.TrocaTipo(_save.Token);

            if (_save.TokenFixo)
                Token.TrocaTipo(_save.Token);
            else
                Token.TrocaTipo("");
            Token.TokenFixo = _save.TokenFixo;
        }

        if (_save.TipoToken >= TipoToken.Bigrock_01 && _save.TipoToken <= TipoToken.Bigrock_08)
            SpawnToken(false, _save.TipoToken);

        // A trapped token (PresoPattern not Not) needs a token underneath, so one is created if no
        // earlier branch made one. It then gets the same fixed/unfixed handling plus the pattern
        // and an optional obstacle sprite.
        if (_save.PresoPattern != TabObstacle.None)
        {
            if (Token == null)
                SpawnToken(false, TipoToken.Token);

            if (_save.TokenFixo)
                Token.TrocaTipo(_save.Token);
            else
                Token.TrocaTipo("");
            Token.TokenFixo = _save.TokenFixo;
            Token.PresoPattern = _save.PresoPattern;
            if (_save.Obstacle != "")
                Token.Obstacle.sprite = Board.board.getTokenSprite(_save.Obstacle);
        }


        CurrentTileSprite = _visible ? getTileSprite() : Board.board.getTokenSprite("tab_grid");
        TabSprite.sprite = CurrentTileSprite ? getTileSprite() : Board.board.getTokenSprite("tab_grid");
    }


    /// <summary>
    /// Shows the gold overlay only when GoldTile is exactly 1. FixedUpdate later uses GoldTile &gt;
    /// 0, and both hide it for hidden or locked cells.
    /// </summary>
    public void Configure()
    {
        SpriteTokenGold.gameObject.SetActive(GoldTile == 1 && !IsInvisibleOrLocked());
        SpriteTokenGoldCover.gameObject.SetActive(Grass && !IsInvisibleOrLocked());
    }


    public void GlowGoldTile()
    {
        if (GoldTile > 0)
            StartCoroutine(GlowGoldTileCoRoutine());
    }

    /// <summary>
    /// The glow fades to 0.8 alpha over 0.5 s and holds until 4 s have passed. It then fades to 0
    /// over 1 s and is disabled, about 5 s in total.
    /// </summary>
    private IEnumerator GlowGoldTileCoRoutine()
    {
        GoldEffect.gameObject.SetActive(true);
        GoldEffect._Alpha = 0;
        DOTween.To(() => GoldEffect._Alpha, x => GoldEffect._Alpha = x, .8f, .5f);
        yield return new WaitForSeconds(4f);
        DOTween.To(() => GoldEffect._Alpha, x => GoldEffect._Alpha = x, 0, 1f);
        yield return new WaitForSeconds(1f);
        GoldEffect.gameObject.SetActive(false);
    }

    public bool TemTokenNaoPodeCair()
    {
        return Token != null && !Token.PodeCair();
    }


    /// <summary>
    /// Decides whether a piece may slide diagonally into this cell. It scans this cell and every
    /// cell above it in the column, from Linha up to row 0. It returns true at the first cell that
    /// stops straight falls: a portal exit in the state TemPortalMasEstaTravado tests, a hidden or
    /// locked cell, a Box, Imp or Rock, a token that cannot fall or has a fall lock. It returns
    /// false as soon as something could still arrive from above: a fall cooldown, a blocked token,
    /// a falling token, a spawn cell or a fed portal exit.
    /// </summary>
    public bool PodeReceberEscorrendoLaterais()
    {
        if (!Visible)
            return false;

        // A portal exit whose origin is empty or holds a token that can fall is refused outright,
        // since that origin is its source. An exit not yet linked to an entry has no source.
        if (PortalOUT > 0 && PortalOrigem)
            if (!PortalOrigem.Token || PortalOrigem.Token.PodeCair())
                return false;
        if (Linha > Board.Info.TotalLinhas - 1)
            return false;

        for (int w = Linha; w >= 0; w--)
        {
            if (Board.Tabs[Coluna, w].FallBlockedTickCount > 0)
                return false;

            if (Board.Tabs[Coluna, w].TemPortalMasEstaTravado())
                return true;

            if (Board.Tabs[Coluna, w].IsInvisibleOrLocked())
                return true;

            if (Board.Tabs[Coluna, w].Token)
            {
                if (Board.Tabs[Coluna, w].Token.Info.TipoToken == TipoToken.Box ||
                    Board.Tabs[Coluna, w].Token.Info.TipoToken == TipoToken.Imp ||
                    Board.Tabs[Coluna, w].Token.Info.TipoToken == TipoToken.Rock)
                    return true;
            }

            if (Board.Tabs[Coluna, w].Token && Board.Tabs[Coluna, w].Token.Blocked)
                return false;

            if (Board.Tabs[Coluna, w].TemAlgo() && !Board.Tabs[Coluna, w].Token.Info.PodeCair)
                return true;
            if (Board.Tabs[Coluna, w].TemAlgo() && Board.Tabs[Coluna, w].Token.TemAlgumaTravaParaCair())
                return true;
            if (Board.Tabs[Coluna, w].TemAlgo() && Board.Tabs[Coluna, w].Token.Info.PodeCair)
                return false;
            if (Board.Tabs[Coluna, w].Spawn || (Board.Tabs[Coluna, w].PortalOUT > 0 ) && Board.Tabs[Coluna, w].PortalOrigem && (Board.Tabs[Coluna, w].PortalOrigem.Token == null || Board.Tabs[Coluna, w].PortalOrigem.Token.PodeCair()))
                return false;
        }

        return false;
    }

    /// <summary>
    /// True for a portal exit whose origin cell is set and is either empty or holds a token that
    /// can fall.
    /// </summary>
    private bool TemPortalMasEstaTravado()
    {
        return (PortalOUT > 0 && PortalOrigem && (PortalOrigem.Token == null || PortalOrigem.Token.PodeCair()));
    }

    /// <summary>
    /// A piece may land here only if the cell is visible and not hidden or locked, holds no token,
    /// carries no Border1 and is not in a fall cooldown.
    /// </summary>
    public bool PodeCairAqui()
    {
        return Visible && !IsInvisibleOrLocked() && Token == null && Border1 == "" &&
               !TemTokenNaoPodeCair() && (FallBlockedTickCount <= 0);
    }

    public bool TemAlgo()
    {
        return Token != null;
    }

    public bool TemToken()
    {
        return Token != null && Token.Info.TipoToken == TipoToken.Token;
    }

    public void CheckCombinadosCom()
    {
        if (Token != null)
            if (Token.PodeCombinar())
                Token.CheckCombinandoCom();
    }

    /// <summary>
    /// Simulates a swap for hint checking. Each token's TokenForCheckHint is pointed at the other,
    /// so CheckTokenHint compares them by swapped IDs while _token is tested at its attached cell.
    /// Both overrides are cleared before returning. For example, with this token at ID 3 and _token
    /// at ID 5, during the check this token matches as 5 and _token as 3.
    /// </summary>
    public int CheckCombinadosComSeEstiverComOutroToken(Token _token)
    {
        Token.TokenForCheckHint = _token;
        _token.TokenForCheckHint = Token;
        int _TokensCombinaveisCount = _token.CheckCombinandoComSeEstiverNessaPosicao(_token.AnexadoEm);
        Token.TokenForCheckHint = null;
        _token.TokenForCheckHint = null;
        return _TokensCombinaveisCount;
    }

    public bool IsBlocked()
    {
        return !Visible;
    }

    /// <summary>
    /// Projects the cell from the board camera to screen space, then into the interface camera's
    /// world space. The screen point's depth from the board camera is passed through unchanged.
    /// </summary>
    public Vector3 PositionCameraInterface()
    {
        var Pos = Board.board.BoardCamera.WorldToScreenPoint(transform.position);
        Pos = LevelInterface.instance.CameraInterface.ScreenToWorldPoint(Pos);
        return Pos;
    }

    /// <summary>
    /// Scans only the cells above this one. It is false if any of them is a spawn cell or is
    /// invisible, and true for row 0 where the loop does not run.
    /// </summary>
    public bool PodeCairObjetoVerticalmente()
    {
        for (int i = Linha - 1; i >= 0; i--)
        {
            if (Board.Tabs[Coluna, i].Spawn)
                return false;

            if (!Board.Tabs[Coluna, i].Visible)
                return false;
        }

        return true;
    }

    public bool TemObjectoPodePular()
    {
        return TemAlgo() && !Token.Info.PodeCair;
    }


    /// <summary>
    /// Subtracts 90 degrees about z, which turns the tile clockwise as seen by a standard 2D
    /// camera.
    /// </summary>
    public void RotacionaDireita()
    {
        TabSprite.transform.eulerAngles = new Vector3(0, 0, TabSprite.transform.eulerAngles.z - 90);
    }


    /// <summary>
    /// Applies one hit to the token here and returns true if something was damaged. Hits are
    /// ignored during the break cooldown, when _BlockedID is nonzero and equals the token's
    /// BlockedID, or when the cell is hidden or locked. Each type has its own stages: big rocks and
    /// plain rocks take two hits, metal is delegated to KillMetal, and boxes to BoxBreakEffect.
    /// Earth either reveals its contents or breaks.
    /// </summary>
    public bool QuebraSeTiverAlgo(int _BlockedID = 0)
    {
        if (Token == null)
            return false;
        if ((NaoPodeChecarQuebraAgora > 0) || (Token != null && Token.BlockedID > 0 && Token.BlockedID == _BlockedID ||
                                               IsInvisibleOrLocked()))
            return false;
        if (Token && Token.Info.TipoToken >= TipoToken.Bigrock_01 && Token.Info.TipoToken <= TipoToken.Bigrock_08)
        {
            // First hit on a big rock: the sprite switches to its "_2" stage and tokenname takes
            // that name. "bigrock_01_2" contains no "_1", so the next hit reaches the branch that
            // scores 200 and removes the rock.
            if (Token.tokenname.Contains("_1"))
            {
                switch (Token.Info.TipoToken)
                {
                    case TipoToken.Bigrock_01:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_01_2");
                        break;
                    case TipoToken.Bigrock_02:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_02_2");
                        break;
                    case TipoToken.Bigrock_03:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_03_2");
                        break;
                    case TipoToken.Bigrock_04:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_04_2");
                        break;
                    case TipoToken.Bigrock_05:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_05_2");
                        break;
                    case TipoToken.Bigrock_06:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_06_2");
                        break;
                    case TipoToken.Bigrock_07:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_07_2");
                        break;
                    case TipoToken.Bigrock_08:
                        Token.Rock.sprite = Board.board.getTokenSprite("bigrock_08_2");
                        break;
                    default:
                        throw new System.ArgumentOutOfRangeException();
                }

                Token.tokenname = Token.Rock.sprite.name;
                // Passing true to DOTween.Kill completes running tweens on the rock first, so the
                // shake starts from the final scale.
                DOTween.Kill(Token.Rock.transform, true);
                Token.Rock.transform.DOShakeScale(.1f, .1f, 10, 90, true).SetLoops(2, LoopType.Yoyo);
                PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position, Quaternion.identity);
                MasterAudio.PlaySound("bigrock");
            }
            else
            {
                ScoreEffect.Spawn(200, transform.position);
                PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position, Quaternion.identity);

                if (Token != null && Token.Rock != null)
                {
                    DOTween.Kill(Token.Rock.transform, true);
                    if (Token != null && Token.Rock != null)
                        Token.Rock.transform.DOShakeScale(.1f, .1f, 10, 90, true).SetLoops(2, LoopType.Yoyo)
                            .OnComplete(() =>
                            {
                                // Removal waits for the two-loop shake to finish. The cooldown and
                                // the board's big-rock border refresh happen only then.
                                Token.Despawn();
                                NaoPodeChecarQuebraAgora = 1f;
                                Board.board.UpdateBigRockBorders();
                                PoolManager.Pools["BoardItems"].Spawn("rock_break_big", transform.position,
                                    Quaternion.identity);
                                Token = null;
                            });
                }
            }

            return true;
        }


        if (Token && Token.Info.TipoToken == TipoToken.Metal)
        {
            Token.KillMetal();
            return true;
        }

        if (Token && Token.Info.TipoToken == TipoToken.Rock)
        {
            MasterAudio.PlaySound("sfx_rock_break");
            // A rock showing "rock_01" cracks to "rock_02" on the first hit, and any other rock
            // sprite is destroyed and scores 200.
            if (Token.tokenSprite.sprite.name == "rock_01")
            {
                PoolManager.Pools["BoardItems"].Spawn("rock_break", transform.position, Quaternion.identity);
                Token.tokenSprite.sprite = Board.board.getTokenSprite("rock_02");
            }
            else
            {
                ScoreEffect.Spawn(200, transform.position);
                PoolManager.Pools["BoardItems"].Spawn("rock_break", transform.position, Quaternion.identity);
                Token.Despawn();
            }

            NaoPodeChecarQuebraAgora = 1f;
            return true;
        }

        if (Token && Token.Info.TipoToken == TipoToken.Box)
        {
            Token.BoxBreakEffect(transform.position);
            NaoPodeChecarQuebraAgora = 1f;
            return true;
        }

        if (Token)
        {
            if (Token.Info.TipoToken == TipoToken.Earth || Token.Info.TipoToken == TipoToken.EarthGoldNugget ||
                Token.Info.TipoToken == TipoToken.EarthBomb ||
                Token.Info.TipoToken == TipoToken.EarthDynamite
                || Token.Info.TipoToken == TipoToken.EarthTNTBarrel)
            {
                // Earth showing "earth_01" is only uncovered on the first hit, showing its variant
                // sprite or "earth_02". Earth loaded with any other sprite breaks on its first
                // hit.
                if (Token.tokenSprite.sprite.name == "earth_01")
                {
                    switch (Token.Info.TipoToken)
                    {
                        case TipoToken.EarthGoldNugget:
                            Token.tokenSprite.sprite = Board.board.getTokenSprite("earth_gold_nugget");
                            break;
                        case TipoToken.EarthBomb:
                            Token.tokenSprite.sprite = Board.board.getTokenSprite("earth_bomb");
                            break;
                        case TipoToken.EarthTNTBarrel:
                            Token.tokenSprite.sprite = Board.board.getTokenSprite("earth_tnt_barrel");
                            break;
                        case TipoToken.EarthDynamite:
                            Token.tokenSprite.sprite = Board.board.getTokenSprite("earth_dynamite");
                            break;
                        default:
                            Token.tokenSprite.sprite = Board.board.getTokenSprite("earth_02");
                            break;
                    }

                    PoolManager.Pools["BoardItems"]
                        .Spawn("earth_particle", transform.position, Quaternion.identity);
                }
                else
                {
                    // On break the token is marked blocked and drawn at sorting order 200 so its
                    // bounce sits above neighbours. Power-up earth records which power-up to leave
                    // behind, and despawning waits for the 0.5 s bounce.
                    Token.SetBlocked("BreakingEarth");
                    ScoreEffect.Spawn(100, transform.position);
                    Token.tokenSprite.sortingOrder = 200;
                    if (Token.Info.TipoToken == TipoToken.EarthGoldNugget)
                        GoldNuggetFound.Spawn(Token.AnexadoEm);
                    switch (Token.Info.TipoToken)
                    {
                        case TipoToken.EarthBomb:
                            Token.SpawnAoMorrer = "PowerUp_Bomb";
                            break;
                        case TipoToken.EarthTNTBarrel:
                            Token.SpawnAoMorrer = "PowerUp_TNTBarrel";
                            break;
                        case TipoToken.EarthDynamite:
                            Token.SpawnAoMorrer = "PowerUp_Dynamite";
                            break;
                    }
                    
                    Token.tokenSprite.transform.DOScale(Vector3.one * 1.2f, .5f).SetEase(Ease.OutBounce)
                        .OnComplete(
                            () =>
                            {
                                PoolManager.Pools["BoardItems"].Spawn("earth_particle", transform.position,
                                    Quaternion.identity);
                                MasterAudio.PlaySound("sfx_earth_break");
                                Token.Despawn();
                            });
                    
                    
                }

                NaoPodeChecarQuebraAgora = 1f;

                return true;
            }
        }

        return false;
    }


    /// <summary>
    /// Grass takes priority: a cell with both grass and gold loses only its grass on this call.
    /// </summary>
    public void KillSpecialTokenIfPossible()
    {
        if (Grass)
        {
            KillGrass();
        }
        else if (GoldTile > 0)
        {
            KillGoldTile();
        }
    }


    private void KillGrass()
    {
        Grass = false;
        MasterAudio.PlaySound("sfx_grass");
        SpriteTokenGoldCover.gameObject.SetActive(false);
        Board.board.Objectives.Grass.QtdeCompleted++; 
        PoolManager.Pools["BoardItems"].Spawn("grass_break", transform.position, Quaternion.identity);
        MasterAudio.PlaySound("sfx_grass");
    }

    /// <summary>
    /// Pays 50 coins, or 5 when replaying a level (50 / 10). It clears the tile and records the
    /// pickup as "level_col_row", so level 7, column 3, row 4 stores "7_3_4". It then counts toward
    /// the gold objective and the GoldGrabber trophy.
    /// </summary>
    public void KillGoldTile()
    {
        GoldTile--;
        CoinBonus.Spawn(50 / (Board.board.IsReplayingLevel() ? 10 : 1), Board.board.BoardToInterfacePos(transform.position));
        MasterAudio.PlaySound("sfx_gold");
        SpriteTokenGold.gameObject.SetActive(false);
        GoldTile = 0;
         
        Board.board.Objectives.GoldTile.QtdeCompleted++;
        Main.main.player.SaveData.GoldCollected.Add(Main.main.player.SaveData.Level + "_" + Coluna + "_" + Linha);
        PoolManager.Pools["BoardItems"].Spawn("GoldTokenFound", transform.position, Quaternion.identity).GetComponent<GoldTokenFound>().Animate(false);
        Main.main.player.SaveData.GetTrophySave(TrophyIndex.GoldGrabber).Value++;
    }

    /// <summary>
    /// Tile alpha restarts at 0 and tweens to 1 after _delay. Overlays pick up the new alpha
    /// through UpdateColors in FixedUpdate as the tween runs, because the immediate call sees only
    /// the starting colour.
    /// </summary>
    public void FadeIn(float _delay, float _time = 0.3f)
    {
        TabSprite.color = new Color(TabSprite.color.r, TabSprite.color.g, TabSprite.color.b, 0);
        DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 1f, _time).SetDelay(_delay);
        if (Token)
            Token.LevelItemParticle.Play();
        UpdateColors();
        if (Token)
        {
            Token.AnimateEffectIfPowerUp();
        }

        if (Token)
        {
            if (Token.Info.isKey())
            {
                Token.ShowAndAnimateKey();
            }
        }
    }


    public void FadeOut(float _delay)
    {
        DOTween.ToAlpha(() => TabSprite.color, x => TabSprite.color = x, 0f, .3f).SetDelay(_delay);
        spriteFocused.gameObject.SetActive(false);
        if (Token)
            Token.LevelItemParticle.Stop();
        UpdateColors();
    }


    /// <summary>
    /// Excludes the outer ring of the grid. With 9 columns and 9 rows, only Coluna 1–7 and Linha
    /// 1–7 pass, and this also caps Visible.
    /// </summary>
    public bool CanBeEdited(){
       return Coluna != 0 && Coluna != Board.board.Info.TotalColunas - 1 && Linha != 0 &&  !(Linha == Board.board.Info.TotalLinhas - 1);
    }

    /// <summary>
    /// Pool callback that resets the reused cell before Init. The collider, which Unity mouse
    /// callbacks need, is enabled only if the board is in editor mode at spawn time.
    /// </summary>
    public void OnSpawned()
    {
        CurrentTileSprite = TabSprite1;
        Locked = 0;
        GoldEffect.gameObject.SetActive(false);
        Grass = false;
        PortalDestino = null;
        PortalINSprite.gameObject.SetActive(false);
        PortalOUTSprite.gameObject.SetActive(false);
        PortalIN = -1;
        PortalOUT = -1;
        GetComponent<Collider2D>().enabled = Board.board.EditorMode;
        spriteFocused.gameObject.SetActive(false);
        TabSprite.sprite = Board.board.EditorMode ? Board.board.getTokenSprite("tab_grid") : TabSprite1;
        border1Sprite.GetComponent<Renderer>().enabled = true;
        border2Sprite.GetComponent<Renderer>().enabled = true;
        border1Sprite.gameObject.SetActive(false);
        border2Sprite.gameObject.SetActive(false);
        border3Sprite.gameObject.SetActive(false);
        border4Sprite.gameObject.SetActive(false);
    }

    /// <summary>
    /// Clicks over UI are ignored, and focus is taken only while playing or editing.
    /// </summary>
    public void OnMouseEnter()
    {
        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            if (Board.board.Status == BoardStatus.bsPlaying || Board.EditorMode)
            {
                TabFocused = this;
                spriteFocused.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// In the editor, holding 1–4 over a cell assigns it to that lock group and Q clears it. GetKey
    /// repeats every frame the key is held.
    /// </summary>
    public void OnMouseOver()
    {
        if (Board.EditorMode)
        {
            if (Input.GetKey(KeyCode.Alpha1))
                Locked = 1;
            if (Input.GetKey(KeyCode.Alpha2))
                Locked = 2;
            if (Input.GetKey(KeyCode.Alpha3))
                Locked = 3;
            if (Input.GetKey(KeyCode.Alpha4))
                Locked = 4;
            if (Input.GetKey(KeyCode.Q))
                Locked = 0;
        }

        if (!UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
        {
            if (Board.board.Status == BoardStatus.bsPlaying || Board.EditorMode)
                if (TabFocused != this)
                {
                    TabFocused = this;
                    spriteFocused.gameObject.SetActive(true);
                }
        }
    }

    /// <summary>
    /// Focus is cleared only if this cell still owns it, but the highlight is always hidden.
    /// </summary>
    public void OnMouseExit()
    {
        if (TabFocused == this)
            TabFocused = null;
        spriteFocused.gameObject.SetActive(false);
    }

    /// <summary>
    /// The token belongs to the cell and goes back to the pool with it.
    /// </summary>
    public void OnDespawned()
    {
        if (Token)
            Token.Despawn();
    }


    /// <summary>
    /// Expects a Lock1–Lock4 token here. It clears the matching board key flag, which makes
    /// IsInvisibleOrLocked false for visible cells of that group, then rebuilds borders. Cells of
    /// that group and any bordered cells fade in over 2 s. The lock token fades over 2 s and is
    /// removed afterwards.
    /// </summary>
    internal void UnlockLock()
    {
        var _locknumber = 0;
        if (Token.Info.TipoToken == TipoToken.Lock1)
        {
            Board.board.Key1Locked = false;
            _locknumber = 1;
        }

        if (Token.Info.TipoToken == TipoToken.Lock2)
        {
            Board.board.Key2Locked = false;
            _locknumber = 2;
        }

        if (Token.Info.TipoToken == TipoToken.Lock3)
        {
            Board.board.Key3Locked = false;
            _locknumber = 3;
        }

        if (Token.Info.TipoToken == TipoToken.Lock4)
        {
            Board.board.Key4Locked = false;
            _locknumber = 4;
        }

        MasterAudio.PlaySound("sfx_reveal");
        Board.board.CreateBorders();
        for (int a = 0; a <= Board.board.Info.TotalLinhas - 1; a++)
            for (int b = Board.board.Info.TotalColunas - 1; b >= 0; b--)
                if ((Board.board.Tabs[b, a].Locked == _locknumber) || Board.board.Tabs[b, a].Border1 != "" ||
                    Board.board.Tabs[b, a].Border2 != "" ||
                    Board.board.Tabs[b, a].Quina1 || Board.board.Tabs[b, a].Quina2 || Board.board.Tabs[b, a].Quina3 ||
                    Board.board.Tabs[b, a].Quina4)
                {
                    Board.board.Tabs[b, a].FadeIn(0, 2);
                    // Each faded cell's Coluna and Linha are reassigned from its position in Tabs.
                    Board.board.Tabs[b, a].Coluna = b;
                    Board.board.Tabs[b, a].Linha = a;
                }

        DOTween.To(() => Token.Alpha, x => Token.Alpha = x, 0, 2);

        Token.LockGlow.gameObject.SetActive(false);
        StartCoroutine(KillTokenIn(2));
    }

    /// <summary>
    /// Waits, then detaches and despawns the token, re-checking that one is still attached after
    /// Desanexa. It optionally fills the cell with a fresh normal token.
    /// </summary>
    public IEnumerator KillTokenIn(float _time, bool SpawnAnother = false)
    {
        yield return new WaitForSeconds(_time);
        if (Token)
        {
            Token.Desanexa();
            if (Token)
                Token.Despawn();
        }

        if (SpawnAnother)
            SpawnToken(true, TipoToken.Token);
    }

    public void ScaleUpDownAndKillToken(float delay)
    {
        Token.ScaleUpAndDownAndThenDie(delay, this);
    }

    /// <summary>
    /// True when both tokens can match and have equal IDs. A set TokenForCheckHint stands in for a
    /// token's own ID, which is how the swap simulated in CheckCombinadosComSeEstiverComOutroToken
    /// is compared.
    /// </summary>
    public bool CheckTokenHint(Token _token)
    {
        if (TemAlgo() && Token.PodeCombinar())
        {
            int _thistokenid = Token.TokenForCheckHint != null ? Token.TokenForCheckHint.TokenID : Token.TokenID;
            int _tokenid = _token.TokenForCheckHint != null ? _token.TokenForCheckHint.TokenID : _token.TokenID;

            return _thistokenid == _tokenid;
        }

        return false;
    }
}
