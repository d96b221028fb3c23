/*
 * Runs one match-three board as a singleton MonoBehaviour. Setup goes in order: NewBoard builds a
 * grid of pooled BoardTab objects, StartBoard marks the spawn tabs and fills them, and StartGame
 * removes ready-made triples before play. While Status is bsPlaying or bsCompletedWaitFinish,
 * Update reads touch and mouse input, counts idle time to show hints or reshuffle, grows IMPs and
 * checks the objectives. A coroutine started in OnEnable settles falls and matches every 0.1 s. On
 * completion, leftover power-ups are detonated, and once LastMovementTickCount stays at or above 1
 * s, LevelCompleted fades the board, logs a CSV row and sends an analytics event; many steps set
 * that public timer, and ParadoTickCount, to negative values to postpone the checks that read
 * them.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using I2.TextAnimation;
using PathologicalGames;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Random = UnityEngine.Random;


public class Board : MonoBehaviour
{
    // Sinaliza se é para executar o processo de spawns
    public float AparecendoSpeed = 8;
    public bool SpawnActive = true;
    /// <summary>
    /// Static handle set in Awake; the last Board to wake replaces it, and several methods here
    /// reach their own state through it instead of through this.
    /// </summary>
    public static Board board;
    /// <summary>
    /// Starts at bsShowing; isPlaying counts bsPlaying and bsCompletedWaitFinish as active, so
    /// input, falls and matches run only in those two states. LevelCompleted moves it to
    /// bsCompleted and the FadeOut it calls then moves it to bsNotCompleted.
    /// </summary>
    public BoardStatus Status = BoardStatus.bsShowing;

    // Quantos movimentos faltam para os IMPs crescerem
    public int MovementsToGrowImp = 1;

    // Sprites do Atlas
    [Header("Editor")]
    public UnityEngine.U2D.SpriteAtlas SpriteAtlas;
    /// <summary>
    /// Filled in Awake from SpriteAtlas with the "(Clone)" suffix stripped from each name, so
    /// getTokenSprite and LevelItemSprite can find sprites by plain name with a linear search.
    /// </summary>
    public Sprite[] Sprites;
    public Camera BoardCamera;
    public Camera InterfaceCamera;
    public Camera CameraBackground;

    // Configurações na carga do nível 
    [Header("Config")]
    public BoardConfiguration Configuration;
    public BoardEditor Editor;
    /// <summary>
    /// When true, Start loads the background and leaves all four keys unlocked, and CreateBorders
    /// draws hidden or locked tabs with the tab_grid sprite so they stay visible while editing.
    /// </summary>
    public bool EditorMode = false;

    // Lista de todos os tokens que estão na tela
    public List<Token> TokenList = new List<Token>();
    // Lista de todos os IMPs que estão na tela
    public List<Token> ImpList = new List<Token>();
    // Lista de todos os itens de nível que estão na tela (bombinhas, degraus)
    public List<Token> LevelItemsList = new List<Token>();

    // Quantos tokens é necessário consumir para spawnar qualquer LevelItem
    public int SpawnLevelItemMinSpawn = 4;

    // Background
    public string _Background;
    public string Background
    {
        set
        {
            _Background = value;
        }
        get
        {
            return _Background;
        }
    }

    // Informações do tabuleiro atual
    [Header("Runtime")]
    public GameObject Foco;
    /// <summary>
    /// Seconds of idle play, counted by Update only while no modal, hint arrow or level-start panel
    /// is shown; past 10 with hints enabled it triggers ShowHint and goes back to 0.
    /// </summary>
    public float HintTickCount = 0;
    /// <summary>
    /// Grows only while ParadoTickCount is above 0.2 s and is zeroed whenever it is not; once above
    /// 2 it triggers the no-move test in Update.
    /// </summary>
    public float CheckNoMoreMoves = 0;
    public BoardInfo Info;
    public BoardObjectives Objectives;
    public BoardLevelItems LevelItems;
    public BoardStatistics Statistics;

    public Token TokenEmFoco;
    public Token TokenTouch1;
    public Token TokenTouch2;
    public Token TokenMouseOver;

    public float LastLevelItemTickCount = 0;
    public float BonusMultiplierTickCount = 0;
    public Transform cachedTrasnform;
    public GameObject[] taskButtons;
    /// <summary>
    /// Grid indexed [column, row] and sized Info.TotalColunas by Info.TotalLinhas in NewBoard; it
    /// stays null until then, so every method that walks it must run after NewBoard.
    /// </summary>
    public BoardTab[,] Tabs = null;
    /// <summary>
    /// Seconds since the last board activity. In the completion phase it gates detonating leftover
    /// power-ups (0.5 s) and finishing the level (1 s); code that starts an end effect sets it to 0
    /// or a negative value to hold those steps back.
    /// </summary>
    public float LastMovementTickCount = 0;
    public float LastSpawnTickCount = 0;
    /// <summary>
    /// Idle seconds read by the IMP-growth, no-move and shuffle checks; setting it negative, as the
    /// shuffle paths do with -3 and -5, delays all of them by that amount plus their own
    /// thresholds.
    /// </summary>
    public float ParadoTickCount = 0;

    /// <summary>
    /// IMPs grow only while ImpList.Count is below 70% of this; with 40 free tokens growth
    /// continues up to 27 IMPs, because 27 &lt; 28 but 28 is not.
    /// </summary>
    public int TotalTokensLivres = 0;
    /// <summary>
    /// Valid moves between IMP growth rounds: Casual waits 2, every other difficulty 1; Start and
    /// Update reload MovementsToGrowImp from these.
    /// </summary>
    public const int MovementsToGrowImpCasual = 2;
    public const int MovementsToGrowImpExpert = 1;

    // Aponta qual o tab em foco geralmente na troca de tokens
    public bool ShowingHelpSwapMode = false;
    /// <summary>
    /// True from the start of FazShuffle until its tornado fade-out completes 4.5 s later; Update
    /// skips the no-move test while it is set, so it does not start a second shuffle on top of a
    /// running one.
    /// </summary>
    private bool FazendoShuffle = false;
    /// <summary>
    /// Static cool-downs that Update lowers by frame time while they are above 0; nothing in this
    /// class raises them.
    /// </summary>
    public static float CanCheckChainExplosion = 0f;
    public static float CanCheckComboMaster = 0f;

    public BoardTab TabFocused;
    public float LastPowerUpTickCount = 0;
    public float GlowGoldTileTickCount = 0;

    public int ChainedPowerUps = 0;
    // Touch/Mouse
    [Header("Touch")]
    private Ray ray;
    /// <summary>
    /// Ray and hit are reused by CheckFingers and CheckTouch; every raycast overwrites them, so
    /// their values hold only right after the raycast that set them.
    /// </summary>
    private RaycastHit2D hit;
    public Token TouchedToken;
    /// <summary>
    /// Pointer position plus power-up offset stored on each press; it changes only on a press, so
    /// once the pointer leaves that spot the hover raycast runs on every frame.
    /// </summary>
    private Vector3 LastMousePosition;


    // Binding Itens
    [Header("KeyLock")]
    public Token Key1;
    public Token Key2;
    public Token Key3;
    public Token Key4;
    public Token Lock1;
    public Token Lock2;
    public Token Lock3;
    public Token Lock4;
    /// <summary>
    /// Start sets all four to true outside the editor and JustCompletedEvents clears them at level
    /// end.
    /// </summary>
    public bool Key1Locked = false;
    public bool Key2Locked = false;
    public bool Key3Locked = false;
    public bool Key4Locked = false;
    /// <summary>
    /// Marks that the current press selected a token other than TokenTouch1, so the release of that
    /// same press must not deselect it; cleared whenever the left button is not held.
    /// </summary>
    bool AcabouSelectionarToken;
    /// <summary>
    /// Rebuilt by each ShowHint call and left ordered with the largest QtdeMatch first.
    /// </summary>
    public List<ValidMoviment> ValidMovimentList = new List<ValidMoviment>();

    #region Core

    /// <summary>
    /// The static board is set first so components that wake later can reach it. Sprites is sized
    /// from spriteCount because GetSprites fills an array it is given, and atlas sprites come back
    /// with "(Clone)" in their names, which the loop strips. The static coin counter is zeroed
    /// because statics outlive a previous board.
    /// </summary>
    public void Awake()
    {
        board = this;
        Info.AvailableTokens = new List<string>();
        Statistics = new BoardStatistics();

        cachedTrasnform = transform;
        Sprites = new Sprite[SpriteAtlas.spriteCount];
        SpriteAtlas.GetSprites(Sprites);
        foreach (Sprite sprite in Sprites)
        {
            sprite.name = sprite.name.Replace("(Clone)", "");
        }
        BoardStatistics.CoinsAnimating = 0;
    }

    private void Start()
    {
        if (EditorMode)
        {
            LoadBackground();
        } else {
            Key1Locked = true;
            Key2Locked = true;
            Key3Locked = true;
            Key4Locked = true;
        }
        TokenList.Clear();
        // Casual starts the IMP countdown at 2 moves, other difficulties at 1.
        MovementsToGrowImp = (Main.main.player.SaveData.Difficulty == Difficulty.Casual) ? MovementsToGrowImpCasual : MovementsToGrowImpExpert;
    }

    /// <summary>
    /// Replaces whatever sits under the background camera with the prefab Prefabs/Backgrounds/bk
    /// followed by Info.Background; a value X loads bkX.
    /// </summary>
    public void LoadBackground()
    {
        // DestroyImmediate makes childCount drop inside the loop; Destroy would keep the child
        // until the end of the frame and the loop would not end.
        while (CameraBackground.transform.childCount > 0)
        {
            DestroyImmediate(CameraBackground.transform.GetChild(0).gameObject);
        }

        // Resources.Load returns null for a missing prefab and Instantiate then throws, so
        // Info.Background must name an existing bk prefab.
        GameObject background = Instantiate(Resources.Load<GameObject>("Prefabs/Backgrounds/bk" + Info.Background));

        // Parenting to the camera and zeroing localPosition keeps the background centred on that
        // camera.
        background.transform.parent = CameraBackground.transform;
        background.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Runs every frame in a fixed order: count down the static cool-downs, advance the shared
    /// timers, run the play-time checks (input, IMPs, hints, no-move, objectives), then run the
    /// completion phase.
    /// </summary>
    private void Update()
    {
        if (CanCheckChainExplosion > 0)
        {
            CanCheckChainExplosion -= Time.deltaTime;
        }
        if (CanCheckComboMaster > 0)
        {
            CanCheckComboMaster -= Time.deltaTime;
        }
        LastMovementTickCount += Time.deltaTime;
        ParadoTickCount += Time.deltaTime;
        BonusMultiplierTickCount += Time.deltaTime;
        LastPowerUpTickCount += Time.deltaTime;

        // Brilho dourado
        if (Objectives.GoldTile.Qtde > 0 && (Objectives.GoldTile.Qtde - Objectives.GoldTile.QtdeCompleted) < 6)
        {
            // Glows only on levels with gold-tile objectives and fewer than 6 tiles left; with
            // Qtde 20 and QtdeCompleted 16, 4 remain, so every 15 s GlowGoldenTile pulses the
            // remaining gold tabs.
            GlowGoldTileTickCount += Time.deltaTime;
            if (GlowGoldTileTickCount > 15)
            {
                GlowGoldenTile();
                GlowGoldTileTickCount = 0;
            }
        }

        // The multiplier returns to 1 once this timer passes 3 s, unless something resets the
        // timer first.
        if (BonusMultiplierTickCount > 3)
        {
            Statistics.BonusMultiplier = 1;
            BonusMultiplierTickCount = 0;
        }

        if (isPlaying())
        {
            LastSpawnTickCount += Time.deltaTime;
            // Input is read only while isPlaying, so no swaps can be started during showing or
            // after completion.
            CheckFingers();

            // Verifica se já é hora de crescer IMPs
            if ((MovementsToGrowImp <= 0) && (ParadoTickCount >= 0.2f) && (ImpList.Count < (TotalTokensLivres * 0.7f)))
            {
                // 0.7f representa o quanto do tab pode ser preenchido por imps antes que comecem a aparecer 'pouco visível'
                MovementsToGrowImp = (Main.main.player.SaveData.Difficulty == Difficulty.Casual) ? MovementsToGrowImpCasual : MovementsToGrowImpExpert;
                // Growth needs the countdown at 0 or below, 0.2 s of stillness and IMPs below 70%
                // of free tokens. The countdown is reloaded before CresceImp, and CresceImp stops
                // after the first IMP that grows, so one round grows at most one IMP.
                CresceImp();
            }

            // Hints - Men Valid Moviment trocas automáticas 
            if (Status == BoardStatus.bsPlaying
                && Dialogs.Modals.Count == 0
                && !Main.main.IsUiBlocked
                && !LevelInterface.instance.HintArrow.gameObject.activeSelf
                && !LevelInterface.instance.LevelStartCanvasGroup.gameObject.activeSelf)
            {
                // Hint and no-move timers advance only while the board is visible and
                // unobstructed; if the board moved within the last 0.2 s, the no-move timer is
                // zeroed instead of advanced.
                HintTickCount += Time.deltaTime;
                if (ParadoTickCount <= 0.2f)
                {
                    CheckNoMoreMoves = 0;
                }
                else
                {
                    CheckNoMoreMoves += Time.deltaTime;
                }
                if (Statistics.Movements >= 1)
                {
                    // Play time starts counting after the first move, so TimePlaying stays 0 until
                    // the player acts; both HasTimeLeft and the shuffle's 5 s threshold read it.
                    Statistics.TimePlaying += Time.deltaTime;
                }
            }

            // Se ficou parado 10s, sugere-se uma jogada
            if ((HintTickCount > 10 && Main.main.player.SaveData.ShowHint) || (Application.isEditor && Input.GetKeyDown(KeyCode.H)))
            {
                // ShowHint(false) draws the arrow; H forces it in the editor. HintTickCount resets
                // either way, so the next automatic hint waits another 10 s.
                ShowHint(false);
                HintTickCount = 0;
            }

            // Check Shuffle
            if (CheckNoMoreMoves > 2 && ParadoTickCount > 0.5f && !FazendoShuffle && (Statistics.TimePlaying > 5))
            {
                // The no-move test needs CheckNoMoreMoves above 2 s, more than 0.5 s idle, no
                // shuffle running and over 5 s of play. If any token can still move,
                // ParadoTickCount is zeroed and the return skips the rest of Update for this
                // frame, including the completion check below.
                if (!EstaTudoRealmenteParado())
                {
                    ParadoTickCount = 0;
                    return;
                }
                // ShowHint(true) only tests for a swap without drawing its arrow. When neither a
                // swap nor an onboard power-up exists, the whole board is shuffled (nothing
                // removed, tornado starting at the world origin). The "no valid moves" label plays
                // its first animation, switches to the second at 4 s and hides at 5 s.
                if (!ShowHint(true))
                {
                    FazShuffle(0, Vector3.zero);
                    MasterAudio.PlaySound("sfx_power_tornado");
                    LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(true);
                    LevelInterface.instance.labelNoValidMoves.GetComponent<TextAnimation>().PlayAnim(0);

                    GameUtils.DelayedEvent(this, 4f, () =>
                    {
                        LevelInterface.instance.labelNoValidMoves.GetComponent<TextAnimation>().StopAllAnimations();
                        LevelInterface.instance.labelNoValidMoves.GetComponent<TextAnimation>().PlayAnim(1);
                    });
                    GameUtils.DelayedEvent(this, 5f, () =>
                    {
                        LevelInterface.instance.labelNoValidMoves.gameObject.SetActive(false);
                    });
                    // ParadoTickCount at -5 holds back the idle-based checks for more than 5 s
                    // while the shuffle animates.
                    ParadoTickCount = -5;
                }
                // Zeroed even when a move exists, so a board with moves is tested again only after
                // another 2 s.
                CheckNoMoreMoves = 0;
            }

            // Verificar se foi completado 
            if (Objectives.Completed() && LevelItems.Completed() && Status == BoardStatus.bsPlaying
                && !Main.main.IsUiBlocked
                && !LevelInterface.instance.formPowerUpUnlocked.gameObject.activeSelf)
            {
                // Aqui a configuração inicial do tab é alterada, para tokens serem consumidos e afins
                // Exemplo: Mostrar tiles dourados, consumir todas as chaves, etc...
                Status = BoardStatus.bsCompletedWaitFinish;
                // Status changes before JustCompletedEvents so this block runs once. The
                // completion block below is evaluated in this same frame, but JustCompletedEvents
                // sets LastMovementTickCount to -4 whenever it starts an end effect, which holds
                // that block back.
                JustCompletedEvents();
            }
        }

        // Se completou o nível, caso ainda tenha animação nos tab, movimentos extras, zoom em saindo do tabuleiro
        if (Status == BoardStatus.bsCompletedWaitFinish)
        {
            // Explode sequencialmente os powerups especiais que restaram no tabuleiro
            if (LastMovementTickCount >= 0.5f)
            {
                // After 0.5 s of quiet, the camera zoom ends and a detonation coroutine starts.
                // This repeats each frame while the timer stays at 0.5 or more, but a coroutine
                // that finds a power-up sets the timer to -1 before its first yield, which stops
                // further starts.
                global::BoardCamera.instance.AcabaZoom();
                StartCoroutine(ExplodePowerUpsFinais());
            }
            // Verifica se não terminou ainda 
            if (LastMovementTickCount >= 1 && !Dialogs.HasModals)
            {
                LevelInterface.instance.PlayingTickCount = 0;
                LevelInterface.instance.LastHelpTickCount = 0;
                LevelInterface.instance.CheckHelp();
                // Finishing needs 1 s of quiet and no open modal; LevelCompleted changes Status,
                // so this runs once.
                LevelCompleted();
            }
        }
    }

    /// <summary>
    /// Walks Tabs in storage order, column by column and row by row within each column, and sets
    /// off each free power-up whose TipoToken lies between PowerUpColuna_V and PowerUp_Lightning,
    /// 0.05 s apart. The range test depends on the declaration order of TipoToken.
    /// </summary>
    private IEnumerator ExplodePowerUpsFinais()
    {
        foreach (BoardTab tab in Tabs)
        {
            if (tab.Token && tab.Token.Info.TipoToken >= TipoToken.PowerUpColuna_V && tab.Token.Info.TipoToken <= TipoToken.PowerUp_Lightning)
            {
                // Blocked or dying tokens are skipped, so a power-up already caught in an earlier
                // blast is not set off a second time.
                if (!tab.Token.Blocked && !tab.Token.Morrendo)
                {
                    tab.Token.Mata(1);
                    // Holding the timer at -1 keeps Update from finishing the level for at least 2
                    // s after each detonation.
                    LastMovementTickCount = -1;
                    yield return new WaitForSeconds(0.05f);
                }
            }
        }
        yield return null;
    }

    /// <summary>
    /// For each big-rock tab whose left, right, top and bottom neighbours exist, it checks that
    /// none holds its matching Bigrock piece (left 04, right 05, top 02, bottom 07, top-left 01,
    /// bottom-right 08). When none does, the rock bounces, disappears, frees the tab, plays the
    /// break effects, spawns a GoldNuggetFound with 200 and counts one EarthGoldNugget.
    /// </summary>
    public void UpdateBigRockBorders()
    {
        for (int col = 0; col < Info.TotalColunas; col++)
        {
            for (int row = 0; row < Info.TotalLinhas; row++)
            {
                BoardTab tab = Tabs[col, row];
                if (tab.Token && tab.Token.PresoPattern == TabObstacle.BigRock && tab.Left)
                {
                    // CheckBorders
                    // \  q q\ \  q q\
                    // q  X  q q XX q q
                    // \   q q \ q q q
                    if (!tab.Left.Token || (tab.Left.Token.Info.TipoToken != TipoToken.Bigrock_04))
                    {
                        if (tab.Right)
                        {
                            if (!tab.Right.Token || tab.Right.Token.Info.TipoToken != TipoToken.Bigrock_05)
                            {
                                if (tab.Top)
                                {
                                    if (!tab.Top.Token || tab.Top.Token.Info.TipoToken != TipoToken.Bigrock_02)
                                    {
                                        if (tab.Down)
                                        {
                                            if (!tab.Down.Token || tab.Down.Token.Info.TipoToken != TipoToken.Bigrock_07)
                                            {
                                                if (tab.TopLeft)
                                                {
                                                    if (!tab.TopLeft.Token || tab.TopLeft.Token.Info.TipoToken != TipoToken.Bigrock_01)
                                                    {
                                                        if (tab.DownRight)
                                                        {
                                                            if (!tab.DownRight.Token || tab.DownRight.Token.Info.TipoToken != TipoToken.Bigrock_08)
                                                            {
                                                                // Two yoyo loops of 0.3 s give a 0.6 s bounce up to
                                                                // 1.1 scale and back before the rock is hidden.
                                                                tab.Token.Rock.transform.DOScale(Vector3.one * 1.1f, 0.3F).SetEase(Ease.OutBounce).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
                                                                {
                                                                    tab.Token.Rock.color = Color.white;
                                                                    tab.Token.Rock.gameObject.SetActive(false);
                                                                    tab.Token.PresoPattern = TabObstacle.None;
                                                                    MasterAudio.PlaySound("sfx_earth_break");
                                                                    PoolManager.Pools["BoardItems"].Spawn("earth_particle", tab.transform.position, Quaternion.identity);
                                                                    GoldNuggetFound.Spawn(tab, 200);
                                                                    // Goes through the static board, so the counter
                                                                    // changed is the current singleton's.
                                                                    board.Objectives.EarthGoldNugget.QtdeCompleted++;
                                                                    board.Statistics.QuebrouBigRock = true;
                                                                });
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Records the end-of-level statistics, then starts the end effects. With MovementsLimit 25 and
    /// 18 moves made, MovementsLeftOnLevelCompleted is 7; TimePlaying 93.8 gives
    /// TimeOnLevelCompleted 93 because the cast truncates.
    /// </summary>
    private void JustCompletedEvents()
    {
        Statistics.MovementsLeftOnLevelCompleted = Info.MovementsLimit - Statistics.Movements;
        Statistics.MovementsOnLevelCompleted = Statistics.Movements;

        Statistics.TimeLeftOnLevelCompleted = Info.TimeLimit - (int)Statistics.TimePlaying;
        Statistics.TimeOnLevelCompleted = (int)Statistics.TimePlaying;

        // Destranca todas as chaves para evitar problemas na hora de jogar os tokens no final da tela
        foreach (BoardTab tab in Tabs)
        {
            Key1Locked = false;
            Key2Locked = false;
            Key3Locked = false;
            Key4Locked = false;
        }
        // Remontar todos os bordos 
        CreateBorders();
        foreach (BoardTab tab in Tabs)
        {
            // Each end effect started in this loop sets LastMovementTickCount to -4, which gives
            // those animations at least 5 s before Update may finish the level.
            if (tab.GoldTile > 0)
            {
                tab.KillSpecialTokenIfPossible();
                LastMovementTickCount = -4f;
            }
            if (tab.Token)
            {
                if (tab.Token.Info.TipoToken == TipoToken.EarthGoldNugget || tab.Token.Info.TipoToken == TipoToken.Earth)
                {
                    tab.QuebraSeTiverAlgo();
                    LastMovementTickCount = -4f;
                }
            }
            if (tab.Token)
            {
                // Faz com que os tokens da fase corram para a pontuação no final da tela
                if (tab.Token.Info.TipoToken == TipoToken.LevelItem)
                {
                    tab.Token.LevelItemChegouNoFinalDaTela();
                    LastMovementTickCount = -4f;
                }
            }
        }
    }

    /// <summary>
    /// Turns every unused move into a board power-up. Each pass spawns a pooled BonusPowerUp at the
    /// moves counter, picks a free plain token and counts one move, until Movements reaches
    /// MovementsLimit. Random.Range(0, 4) yields 0 to 3, so dynamite gets half of the draws and the
    /// TNT barrel and the bomb a quarter each.
    /// </summary>
    public IEnumerator GenerateBonusPowerUpFromRemainingMovesLevelCompleted()
    {
        LastMovementTickCount = 0;
        if (!Statistics.BoughtExtraMoves)
        {
            // The leftover-move score is shown once at 500 per move and skipped when extra moves
            // were bought; 7 moves left shows 3500.
            ScoreEffect.Spawn((board.Info.MovementsLimit - board.Statistics.Movements) * 500, LevelInterface.instance.MovesInterface.transform.position);
        }
        while (board.Statistics.Movements < board.Info.MovementsLimit)
        {
            LastMovementTickCount = 0;

            BonusPowerUp obj = PoolManager.Pools["BoardItems"].Spawn("BonusPowerUp", LevelInterface.instance.MovesInterface.transform.position, Quaternion.identity).GetComponent<BonusPowerUp>();
            Token randomToken = RandomToken();

            // Gambiarra para evitar problemas quando um tab reseta durante as exploções
            int iteracoes = 0;
            // Retries up to 10 times for a token that exists, is not blocked, appearing or
            // falling, and is a plain Token. After 10 failures, the last draw is used even if it
            // fails those tests, as long as it is not null.
            while ((!randomToken || randomToken.Blocked || randomToken.Aparecendo || randomToken.Caindo || (randomToken.Info.TipoToken != TipoToken.Token)) && iteracoes < 10)
            {
                randomToken = RandomToken();
                iteracoes++;
            }
            if (randomToken)
            {
                // Blocking the chosen token makes it fail the draw test, so later passes do not
                // pick it again.
                randomToken.SetBlocked("Bonus PowerUp");
                TipoToken powerUpType = TipoToken.PowerUp_Dynamite;
                switch (Random.Range(0, 4))
                {
                    case 0:
                    case 1:
                        powerUpType = TipoToken.PowerUp_Dynamite;
                        obj.GetComponent<SpriteRenderer>().sprite = getTokenSprite("dynamite");
                        break;
                    case 2:
                        powerUpType = TipoToken.PowerUp_TNTBarrel;
                        obj.GetComponent<SpriteRenderer>().sprite = getTokenSprite("tnt_barrel_vertical");
                        break;
                    case 3:
                        powerUpType = TipoToken.PowerUp_Bomb;
                        obj.GetComponent<SpriteRenderer>().sprite = getTokenSprite("bomb");
                        break;
                }
                obj.Animate(randomToken, powerUpType);
            }
            else
            {
                // With no token, the spawned effect goes straight back to the pool, but the move
                // is still counted, so the loop always reaches the limit.
                PoolManager.Pools["BoardItems"].Despawn(obj.transform);
            }
            board.Statistics.Movements++;
            board.LastMovementTickCount = 0;
            // The 0.15 s pause happens only when a token was found, so moves with no target are
            // used up within one frame.
            if (randomToken)
            {
                yield return new WaitForSeconds(0.15f);
            }
        }
        board.LastMovementTickCount = 0;
        yield return new WaitForSeconds(1f);
    }

    /// <summary>
    /// Maps a point between the two cameras through viewport space, so a position on the interface
    /// lands on the same screen spot in board space; BoardToInterfacePos does the reverse.
    /// </summary>
    public Vector3 InterfaceToBoardPos(Vector3 position)
    {
        return board.BoardCamera.ViewportToWorldPoint(board.InterfaceCamera.WorldToViewportPoint(position));
    }

    public Vector3 BoardToInterfacePos(Vector3 position)
    {
        return board.InterfaceCamera.ViewportToWorldPoint(board.BoardCamera.WorldToViewportPoint(position));
    }
    #endregion

    #region Touch

    Coroutine quedasCombinacoes;

    /// <summary>
    /// Starts the fall-and-match loop each time the board is enabled; OnDisable stops that loop.
    /// </summary>
    public void OnEnable()
    {
        quedasCombinacoes = StartCoroutine(CheckQuedasCombinacoes());
    }

    public void OnDisable()
    {
        StopCoroutine(quedasCombinacoes);
    }

    /// <summary>
    /// Every 0.1 s while playing, advances LastLevelItemTickCount, orders falls with VerificaQuedas
    /// and then resolves matches with VerificaCombinadosCom, so matches are judged after this
    /// pass's falls have been ordered. Statistics.Update runs on every pass, even outside play.
    /// </summary>
    public IEnumerator CheckQuedasCombinacoes()
    {
        while (true)
        {
            if (isPlaying())
            {
                LastLevelItemTickCount += Time.fixedDeltaTime;
                VerificaQuedas();
                VerificaCombinadosCom();
            }
            Statistics.Update();
            yield return new WaitForSeconds(0.1F);
        }
    }

    // Faz a análise do touch na tela para verificar se algum token foi selecionado
    public void CheckFingers()
    {
        // Touch fingers 0 and 1 each keep their own selection, TokenTouch1 and TokenTouch2,
        // through CheckTouch. The mouse path below runs only when there are no touches.
        Input.simulateMouseWithTouches = true;
        Vector3 offset = Vector3.zero;
        // An active power-up shifts every pick point by its CheckOffSet, so the raycast picks the
        // token at that offset from the pointer rather than the one under it.
        if (LevelPowerUpBar.instance && LevelPowerUpBar.instance.ActivePowerUp != null)
        {
            offset = LevelPowerUpBar.instance.ActivePowerUp.CheckOffSet;
        }
        if (Input.touchCount > 0)
        {
            CheckTouch(0, ref TokenTouch1);
        }
        if (Input.touchCount > 1)
        {
            CheckTouch(1, ref TokenTouch2);
        }
        if (Input.touchCount == 0)
        {
            // On release, if this press did not select a new token and the pointer is still over
            // TokenTouch1, touching it again deselects it and all selection state is cleared. A
            // press that selected a different token keeps that selection on release.
            if (Input.GetMouseButtonUp(0))
            {
                ray = BoardCamera.ScreenPointToRay(Input.mousePosition + offset);
                hit = Physics2D.GetRayIntersection(ray);
                if (hit && (hit.transform.CompareTag("Token")))
                {
                    TouchedToken = hit.transform.GetComponent<Token>();
                    if (!AcabouSelectionarToken && TouchedToken == TokenTouch1)
                    {
                        TouchedToken.OnTokenTouch(ref TokenTouch1); //Se selecionou 1 token, deseleciona (caso não tenha arrastado.)
                        TokenTouch1 = null;
                        TouchedToken = null;
                        AcabouSelectionarToken = false;
                    }
                }
            }
            else if (Input.GetMouseButtonDown(0))
            {
                // On press, touching a token other than the current selection selects it and sets
                // AcabouSelectionarToken so the matching release keeps it; pressing the token
                // already selected does nothing until release.
                ray = BoardCamera.ScreenPointToRay(Input.mousePosition + offset);
                hit = Physics2D.GetRayIntersection(ray);
                if (hit)
                {
                    if (hit.transform.CompareTag("Token"))
                    {
                        TouchedToken = hit.transform.GetComponent<Token>();
                        if (TouchedToken != TokenTouch1)
                        {
                            AcabouSelectionarToken = true;
                        }
                        if (TouchedToken != TokenTouch1)
                        {
                            TouchedToken.OnTokenTouch(ref TokenTouch1); //Seleciona ou desseleciona token pela primeira vez.
                        }
                        TokenMouseOver = TouchedToken;
                        LastMousePosition = Input.mousePosition + offset;
                    }
                    else
                    {
                        TokenMouseOver = null;
                    }
                }
            }
            else
            {
                // While the button is held or idle, a new raycast runs only when the pointer has
                // moved from LastMousePosition. Entering a different token with the button held
                // passes the current selection to that token's OnTokenTouchEnter.
                if (LastMousePosition != (Input.mousePosition + offset))
                {
                    ray = BoardCamera.ScreenPointToRay(Input.mousePosition + offset);
                    hit = Physics2D.GetRayIntersection(ray);
                    if (hit)
                    {
                        if (hit.transform.CompareTag("Token"))
                        {
                            // OnTokenTouchEnter fires once per token entered, because
                            // TokenMouseOver must change first.
                            if (TokenMouseOver != hit.transform.GetComponent<Token>())
                            {
                                TokenMouseOver = hit.transform.GetComponent<Token>();
                                if (TokenMouseOver && Input.GetMouseButton(0))
                                {
                                    TokenMouseOver.OnTokenTouchEnter(ref TokenTouch1);
                                }
                            }
                        }
                    }
                    else
                    {
                        TokenMouseOver = null;
                    }
                }
            }
        }
        // Clearing the flag whenever the button is up keeps it from carrying over to the next
        // press.
        if (!Input.GetMouseButton(0))
        {
            AcabouSelectionarToken = false;
        }
    }

    // CheckTouch - Analisa os Fingers para verificar quem está sendo pressionado
    public void CheckTouch(int _Finger, ref Token _TokenTouch)
    {
        // Quando um PowerUp está na mão, existe um OffsetScale para o toque responder mais além do token em si
        Vector2 offset = Vector2.zero;
        // Unlike CheckFingers, this reads LevelPowerUpBar.instance without a null test, so a
        // power-up bar must exist while touches are processed. Began touches select or deselect
        // through OnTokenTouch, Moved touches over another token call OnTokenTouchEnter with this
        // finger's selection, and the other touch phases are ignored.
        if (LevelPowerUpBar.instance.ActivePowerUp != null)
        {
            offset = LevelPowerUpBar.instance.ActivePowerUp.CheckOffSet;
        }
        if (Input.GetTouch(_Finger).phase == TouchPhase.Began)
        {
            ray = BoardCamera.ScreenPointToRay(Input.GetTouch(_Finger).position + offset);
            hit = Physics2D.GetRayIntersection(ray);
            if (hit && (hit.transform.CompareTag("Token")))
            {
                TouchedToken = hit.transform.GetComponent<Token>();
                TouchedToken.OnTokenTouch(ref _TokenTouch);
            }
        }

        if (Input.GetTouch(_Finger).phase == TouchPhase.Moved)
        {
            ray = BoardCamera.ScreenPointToRay(Input.GetTouch(_Finger).position + offset);
            hit = Physics2D.GetRayIntersection(ray);
            if (hit && (hit.transform.CompareTag("Token")))
            {
                TouchedToken = hit.transform.GetComponent<Token>();
                board.TokenMouseOver = TouchedToken;
                if (TouchedToken != _TokenTouch)
                {
                    TouchedToken.OnTokenTouchEnter(ref _TokenTouch);
                }
            }
        }
    }
    #endregion

    #region Level

    /// <summary>
    /// Status goes to bsCompleted first so the completion branch in Update stops. FadeOut then sets
    /// bsNotCompleted while the tabs fade, and the completed dialog fades in after 1.5 s.
    /// </summary>
    private void LevelCompleted()
    {
        // Stop
        Status = BoardStatus.bsCompleted;
        LevelInterface.instance.Hide();

        // Dialog
        FadeOut();
        MasterAudio.PlaySound("sfx-frame-show", 1f, null, 2f);
        Dialogs.ShowDialog(LevelInterface.instance.formLevelCompleted.GetComponent<Dialog>(), 1.5f, ShowDialogEffect.Fade, null);

        // With LogLevelsInfo on, all of log.csv in the save folder is read back and written out
        // again with one more row from Statistics.ToExcel; a new file starts with a nine-column
        // header row.
        if (Main.main.Config.LogLevelsInfo)
        {
            string caminhoArquivo = Path.Combine(Main.main.SaveFolder, "log.csv");
            string conteudoFinalArquivo = "";
            if (File.Exists(caminhoArquivo))
            {
                StreamReader reader = new StreamReader(caminhoArquivo);
                conteudoFinalArquivo = reader.ReadToEnd();
                reader.Close();
            }
            else
            {
                conteudoFinalArquivo = string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}\r\n", "Level", "Time", "Movements", "Movements Left", "Score", "Coins", "Game Mode", "Casual", "Remaining Time");
            }
            conteudoFinalArquivo += Statistics.ToExcel();
            StreamWriter writer = new StreamWriter(caminhoArquivo);
            writer.WriteLine(conteudoFinalArquivo);
            writer.Close();
        }
        // The event name carries the level number, so level 12 sends "LevelCompleted - 12" with
        // game mode, moves used and score as parameters.
        string eventName = $"LevelCompleted - {Main.main.player.SaveData.Level}";
        Dictionary<string, object> analyticsDictionary = new Dictionary<string, object>()
        {
            { "GameMode", Main.main.player.SaveData.GameMode.ToString() },
            { "Movements", Statistics.MovementsOnLevelCompleted },
            { "Score", Statistics.Score }
        };
        Analytics.CustomEvent(eventName, analyticsDictionary);
    }

    /// <summary>
    /// Works in two passes: every tab first recomputes its CombinandoCom data, and only then does
    /// each token with CombinandoComTotal above 1 make its match, so no match acts on a grid that
    /// is half updated. Both passes cover columns 0 to TotalColunas-2 and rows 0 to TotalLinhas-2.
    /// </summary>
    public void VerificaCombinadosCom()
    {
        for (int i = 0; i < Info.TotalColunas - 1; i++)
        {
            for (int j = 0; j < Info.TotalLinhas - 1; j++)
            {
                if (Tabs[i, j] != null)
                {
                    Tabs[i, j].CheckCombinadosCom();
                }
            }
        }

        for (int i = 0; i < Info.TotalColunas - 1; i++)
        {
            for (int j = 0; j < Info.TotalLinhas - 1; j++)
            {
                if (Tabs[i, j] != null && Tabs[i, j].Token != null && Tabs[i, j].Token.CombinandoComTotal > 1)
                {
                    Tabs[i, j].Token.FazCombinacao();
                }
            }
        }
    }
    /// <summary>
    /// Returns every tab and token of the previous grid to the pool, then spawns TotalColunas ×
    /// TotalLinhas tabs, parents them to the board and initialises them with their coordinates.
    /// Objectives and LevelItems are replaced with new objects, so level data must be put into them
    /// after this call.
    /// </summary>
    public void NewBoard()
    {
        if (Tabs != null)
        {
            foreach (BoardTab tab in Tabs)
            {
                if (tab)
                {
                    if (tab.Token)
                    {
                        PoolManager.Pools["BoardItems"].Despawn(tab.Token.transform);
                    }
                    PoolManager.Pools["BoardItems"].Despawn(tab.transform);
                }
            }
        }

        Tabs = new BoardTab[Info.TotalColunas, Info.TotalLinhas];
        for (int col = 0; col < Info.TotalColunas; col++)
        {
            for (int row = 0; row < Info.TotalLinhas; row++)
            {
                BoardTab tab = PoolManager.Pools["BoardItems"].Spawn("Tab").GetComponent<BoardTab>();
                tab.transform.parent = transform;
                tab.Init(this, col, row);
                Tabs[col, row] = tab;
            }
        }

        // Objetivos da fase
        Objectives = new BoardObjectives();
        LevelItems = new BoardLevelItems();
    }
    /// <summary>
    /// Spawns a token in each visible, empty tab not marked Emptyatstart; like
    /// VerificaCombinadosCom, the loops stop one short of the last column and row.
    /// </summary>
    private void FillWithTokens()
    {
        for (int i = 0; i < Info.TotalColunas - 1; i++)
        {
            for (int j = 0; j < Info.TotalLinhas - 1; j++)
            {
                if (Tabs[i, j].Visible && !Tabs[i, j].TemAlgo() && !Tabs[i, j].Emptyatstart)
                {
                    Tabs[i, j].SpawnToken(false, TipoToken.Token);
                }
            }
        }
    }
    /// <summary>
    /// Returns the cell's token only when the cell is inside the grid, holds something, and is
    /// neither invisible nor locked; otherwise it returns null, so callers may pass out-of-range
    /// neighbours such as column -1.
    /// </summary>
    public Token BoardTokenInColunaLinha(int col, int row)
    {
        return col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1
                && Tabs[col, row].TemAlgo()
                && !Tabs[col, row].IsInvisibleOrLocked()
                ? Tabs[col, row].Token : null;
    }
    /// <summary>
    /// True only when such a token exists and its GrowImp call returns true.
    /// </summary>
    public bool BoardTokenInColunaLinhaGrowImp(int col, int row)
    {
        Token t = BoardTokenInColunaLinha(col, row);
        if (t != null && t.GrowImp())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Unlike BoardTokenInColunaLinha, this does not exclude invisible or locked tabs.
    /// </summary>
    public bool CheckTipoTokenInColunaLinha(int col, int row, TipoToken _tipo)
    {
        return col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1
                && Tabs[col, row].TemAlgo()
                && Tabs[col, row].Token.Info.TipoToken == _tipo;
    }

    /// <summary>
    /// Bounds-checked tab lookup that returns null off the grid.
    /// </summary>
    public BoardTab BoardTabinColunaLinha(int col, int row)
    {
        return col >= 0 && row >= 0 && col <= Info.TotalColunas - 1 && row <= Info.TotalLinhas - 1 ? Tabs[col, row] : null;
    }
    /// <summary>
    /// Scans from the last cell backwards. Wherever a token starts three equal TokenIDs to the
    /// right (columns i+1, i+2) or down (rows j+1, j+2), TrocaTipo("") changes the type of one
    /// token, and the same cell is tested again until no triple starts there. A plain Token changes
    /// its neighbour and any other type changes itself; if (2,4), (3,4) and (4,4) match and (2,4)
    /// is plain, (3,4) is retyped.
    /// </summary>
    public void TrocaRepetidos() // Trocar Tokens para evitar matches no startup
    {
        for (int i = Info.TotalColunas - 1; i >= 0; i--)
        {
            for (int j = Info.TotalLinhas - 1; j >= 0; j--)
            {
                if (Tabs[i, j].Visible && !Tabs[i, j].Emptyatstart && Tabs[i, j].TemToken())
                {
                    bool checkagain;
                    do
                    {
                        checkagain = false;

                        // XX.  .XX também serve 
                        if (BoardTokenInColunaLinha(i + 1, j) != null
                            && BoardTokenInColunaLinha(i + 2, j) != null
                            && BoardTokenInColunaLinha(i + 1, j).TokenID == Tabs[i, j].Token.TokenID
                            && BoardTokenInColunaLinha(i + 2, j).TokenID == Tabs[i, j].Token.TokenID)
                        {
                            if (Tabs[i, j].Token.Info.TipoToken == TipoToken.Token)
                                Tabs[i + 1, j].Token.TrocaTipo("");
                            else
                                Tabs[i, j].Token.TrocaTipo("");
                            checkagain = true;
                        }
                        // X.
                        // .X
                        // X.
                        if (BoardTokenInColunaLinha(i, j + 1) != null
                            && BoardTokenInColunaLinha(i, j + 2) != null
                            && BoardTokenInColunaLinha(i, j + 1).TokenID == Tabs[i, j].Token.TokenID
                            && BoardTokenInColunaLinha(i, j + 2).TokenID == Tabs[i, j].Token.TokenID)
                        {
                            if (Tabs[i, j].Token.Info.TipoToken == TipoToken.Token)
                                Tabs[i, j + 1].Token.TrocaTipo("");
                            else
                                Tabs[i, j].Token.TrocaTipo("");
                            checkagain = true;
                        }

                    } while (checkagain);
                }
            }
        }
    }
    /// <summary>
    /// Off-grid cells count as empty, so the outer edge of the board is bordered like any inner
    /// gap.
    /// </summary>
    private bool EmptyTab(int Acol, int Arow)
    {
        if (Acol > Info.TotalColunas - 1 || Arow > Info.TotalLinhas - 1 || Acol < 0 || Arow < 0)
        {
            return true;
        }
        return Tabs[Acol, Arow].IsInvisibleOrLocked();
    }
    /// <summary>
    /// Off-grid cells never have a border; otherwise a cell matches when either border slot or its
    /// current tab sprite's name equals the given code.
    /// </summary>
    private bool TemEstaBorda(string ABorda, int Acol, int Arow)
    {
        if (Acol > Info.TotalColunas - 1 || Arow > Info.TotalLinhas - 1 || Acol < 0 || Arow < 0)
        {
            return false;
        }
        if (Tabs[Acol, Arow].Border1 == ABorda || (Tabs[Acol, Arow].TabSprite.sprite && Tabs[Acol, Arow].TabSprite.sprite.name == ABorda) || Tabs[Acol, Arow].Border2 == ABorda)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Works in three passes. It clears every tab's border data and sprite, then gives each hidden
    /// or locked tab Border1/Border2 codes from which of its four neighbours are playable, then
    /// sets the corner flags Quina1 to Quina4 from the codes on neighbouring tabs. The corner pass
    /// reads codes written by the second pass, so the order must stay.
    /// </summary>
    public void CreateBorders()
    {
        int i, j;

        // Reset borders
        for (i = 0; i <= Info.TotalLinhas - 1; i++)
        {
            for (j = 0; j <= Info.TotalColunas - 1; j++)
            {
                Tabs[j, i].Border1 = "";
                Tabs[j, i].Border2 = "";
                Tabs[j, i].Quina1 = false;
                Tabs[j, i].Quina2 = false;
                Tabs[j, i].Quina3 = false;
                Tabs[j, i].Quina4 = false;
                Tabs[j, i].border1Sprite.gameObject.SetActive(false);
                Tabs[j, i].border2Sprite.gameObject.SetActive(false);
                Tabs[j, i].border3Sprite.gameObject.SetActive(false);
                Tabs[j, i].border4Sprite.gameObject.SetActive(false);
                // In the editor, hidden or locked tabs show the grid sprite so they can be seen;
                // otherwise every tab shows its CurrentTileSprite.
                if (EditorMode && Tabs[j, i].IsInvisibleOrLocked())
                {
                    Tabs[j, i].TabSprite.sprite = getTokenSprite("tab_grid");
                }
                else
                {
                    Tabs[j, i].TabSprite.sprite = Tabs[j, i].CurrentTileSprite;
                }
                // The second border sprite takes the mirrored z angle of its tab, 360 minus it, so
                // a tab at 90° gives 270°.
                Tabs[j, i].border2Sprite.transform.localEulerAngles = new Vector3(Tabs[j, i].transform.localEulerAngles.x, Tabs[j, i].transform.localEulerAngles.y, 360 - Tabs[j, i].transform.localEulerAngles.z);
            }
        }
        for (i = 0; i <= Info.TotalColunas - 1; i++)
        {
            for (j = 0; j <= Info.TotalLinhas - 1; j++)
            {
                // Border codes are set only on tabs that are empty themselves, judged by the same
                // EmptyTab rule used for neighbours.
                if (Tabs[i, j] && EmptyTab(i, j))
                {
                    if (!EmptyTab(i - 1, j) && !EmptyTab(i, j + 1) && EmptyTab(i + 1, j))
                    {
                        Tabs[i, j].Border1 = "b12";
                    }
                    if (EmptyTab(i - 1, j) && !EmptyTab(i, j + 1) && !EmptyTab(i + 1, j))
                    {
                        Tabs[i, j].Border1 = "b13";
                    }
                    if (!EmptyTab(i, j - 1) && !EmptyTab(i + 1, j) && EmptyTab(i, j + 1))
                    {
                        Tabs[i, j].Border1 = "b10";
                    }
                    if (!EmptyTab(i, j - 1) && !EmptyTab(i - 1, j) && EmptyTab(i, j + 1))
                    {
                        Tabs[i, j].Border1 = "b11";
                    }
                    if (!EmptyTab(i - 1, j) && !EmptyTab(i, j + 1) && !EmptyTab(i, j - 1) && EmptyTab(i + 1, j))
                    {
                        Tabs[i, j].Border1 = "b16";
                    }
                    if (!EmptyTab(i + 1, j) && !EmptyTab(i, j + 1) && !EmptyTab(i, j - 1) && EmptyTab(i - 1, j))
                    {
                        Tabs[i, j].Border1 = "b17";
                    }
                    if (!EmptyTab(i - 1, j) && !EmptyTab(i, j + 1) && !EmptyTab(i + 1, j) && EmptyTab(i, j - 1))
                    {
                        Tabs[i, j].Border1 = "b14";
                    }
                    if (!EmptyTab(i - 1, j) && !EmptyTab(i, j - 1) && !EmptyTab(i + 1, j) && EmptyTab(i, j + 1))
                    {
                        Tabs[i, j].Border1 = "b15";
                    }
                    if (!EmptyTab(i - 1, j) && !EmptyTab(i + 1, j) && !EmptyTab(i, j - 1) && !EmptyTab(i, j + 1))
                    {
                        Tabs[i, j].Border1 = "b9";
                    }
                    // This chain runs after the single checks above and overwrites Border1 when it
                    // matches. It covers a gap with empty cells on both sides along one axis: with
                    // empty columns i-1 and i+1 and a playable row j-1, the tab gets b1, and also
                    // b2 as Border2 if row j+1 is playable too.
                    if (EmptyTab(i - 1, j) && EmptyTab(i + 1, j) && !EmptyTab(i, j - 1))
                    {
                        Tabs[i, j].Border1 = "b1";
                        if (!EmptyTab(i, j + 1))
                        {
                            Tabs[i, j].Border2 = "b2";
                        }
                    }
                    else if (EmptyTab(i - 1, j) && EmptyTab(i + 1, j) && !EmptyTab(i, j + 1))
                    {
                        Tabs[i, j].Border1 = "b2";
                        if (!EmptyTab(i, j - 1))
                        {
                            Tabs[i, j].Border2 = "b1";
                        }
                    }
                    else if (EmptyTab(i, j - 1) && EmptyTab(i, j + 1) && !EmptyTab(i - 1, j))
                    {
                        Tabs[i, j].Border1 = "b4";
                        if (!EmptyTab(i + 1, j))
                        {
                            Tabs[i, j].Border2 = "b3";
                        }
                    }
                    else if (EmptyTab(i, j - 1) && EmptyTab(i, j + 1) && !EmptyTab(i + 1, j))
                    {
                        Tabs[i, j].Border1 = "b3";
                        if (!EmptyTab(i - 1, j))
                        {
                            Tabs[i, j].Border2 = "b4";
                        }
                    }
                }
            }
        }

        // Quinas das bordas
        for (i = 0; i <= Info.TotalColunas - 1; i++)
        {
            for (j = 0; j <= Info.TotalLinhas - 1; j++)
            {
                // Corners go only on hidden or locked tabs and need two matching border codes on
                // adjacent neighbours; Quina1, for example, needs a code from the b3 group at row
                // j+1 and one from the b2 group at column i+1.
                if (Tabs[i, j].IsInvisibleOrLocked())
                {
                    if ((TemEstaBorda("b3", i, j + 1) || TemEstaBorda("b13", i, j + 1) || TemEstaBorda("b14", i, j + 1) || TemEstaBorda("b17", i, j + 1)))
                    {
                        if ((TemEstaBorda("b2", i + 1, j) || TemEstaBorda("b13", i + 1, j) || TemEstaBorda("b17", i + 1, j)))
                        {
                            Tabs[i, j].Quina1 = true;
                        }
                    }
                    if ((TemEstaBorda("b4", i, j + 1) || TemEstaBorda("b12", i, j + 1) || TemEstaBorda("b14", i, j + 1) || TemEstaBorda("b17", i, j + 1)))
                    {
                        if ((TemEstaBorda("b2", i - 1, j) || TemEstaBorda("b12", i - 1, j) || TemEstaBorda("b16", i - 1, j)))
                        {
                            Tabs[i, j].Quina4 = true;
                        }
                    }
                    if ((TemEstaBorda("b1", i - 1, j) || TemEstaBorda("b11", i - 1, j) || TemEstaBorda("b16", i - 1, j)))
                    {
                        if ((TemEstaBorda("b4", i, j - 1) || TemEstaBorda("b11", i, j - 1) || TemEstaBorda("b15", i, j - 1)))
                        {
                            Tabs[i, j].Quina3 = true;
                        }
                    }
                    if ((TemEstaBorda("b1", i + 1, j) || TemEstaBorda("b10", i + 1, j) || TemEstaBorda("b17", i + 1, j)))
                    {
                        if ((TemEstaBorda("b3", i, j - 1) || TemEstaBorda("b10", i, j - 1) || TemEstaBorda("b15", i, j - 1)))
                        {
                            Tabs[i, j].Quina2 = true;
                        }
                    }
                }
            }
        }
    }
    // Este procedimento marca os Tabs que podem spawnar 
    // que são os primeiros visíveis de cada coluna
    // A verificação se tem algo ou não se dá mais tarde
    private void CreateSpawn()
    {
        // Marks as spawn the first visible tab of each column, scanning rows from 1, unless that
        // tab is NoSpawn or a portal exit (PortalOUT other than -1); a first visible tab that is
        // excluded still ends the column's search. Both loops run from 1 to one short of the last
        // index, so edge columns and rows are neither reset nor marked here.
        bool spawnpoint = false;
        for (int i = 1; i < Info.TotalColunas - 1; i++)
        {
            for (int j = 1; j < Info.TotalLinhas - 1; j++)
            {
                Tabs[i, j].Spawn = false;
            }
        }
        for (int i = 1; i < Info.TotalColunas - 1; i++)
        {
            spawnpoint = false;
            for (int j = 1; j < Info.TotalLinhas - 1; j++)
            {
                if (!spawnpoint && Tabs[i, j].Visible)
                {
                    if (!Tabs[i, j].NoSpawn && Tabs[i, j].PortalOUT == -1)
                    {
                        Tabs[i, j].Spawn = true;
                    }
                    spawnpoint = true;
                }
            }
        }
    }

    // Verifica se podem Cair - Verifica se tem um obstáculo na frente
    private bool TemObjetoPodeCair(int AColuna, int ALinha)
    {
        // True when the cell is in range, neither hidden nor locked, holds something, and its
        // token both reports PodeCair() and has Info.PodeCair set. Negative indexes are not
        // range-tested and reach the array; the resulting exception is caught, the coordinates are
        // logged and false is returned.
        bool TemObjetoPodeCair = false;
        try
        {
            if (AColuna <= Info.TotalColunas - 1 && ALinha <= Info.TotalLinhas - 1 && Tabs[AColuna, ALinha] != null)
            {
                BoardTab tab = Tabs[AColuna, ALinha];
                TemObjetoPodeCair = !tab.IsInvisibleOrLocked();
                TemObjetoPodeCair = TemObjetoPodeCair && tab.TemAlgo();
                TemObjetoPodeCair = TemObjetoPodeCair && tab.Token.PodeCair();
                TemObjetoPodeCair = TemObjetoPodeCair && tab.Token.Info.PodeCair;
            }
        }
        catch
        {
            Debug.Log(AColuna + " - " + ALinha);
        }
        return TemObjetoPodeCair;
    }

    // Verifica quedas
    public void VerificaQuedas()
    {
        // The first phase drops tokens straight down and repeats full scans while any token moved.
        // The second phase slides tokens diagonally into tabs that accept side flow. Straight
        // falls are settled first, so a token falls straight wherever it can before it slides.
        int j, i;
        bool tentanovamente = true;
        while (tentanovamente)
        {
            tentanovamente = false;

            // Cai os tokens verticalmente
            for (j = 0; j < Info.TotalLinhas - 2; j++)
            {
                // Rows are scanned from the top and columns from the right, with column 0 and the
                // last two rows never used as sources.
                for (i = Info.TotalColunas - 1; i > 0; i--)
                {
                    if (TemObjetoPodeCair(i, j))
                    {
                        // Tokens that may skip blank rows jump over a run of hidden or locked tabs
                        // to the first tab below that accepts them, testing the longest run, four
                        // blanks landing at j+5, first. A token at row 2 above hidden rows 3 and 4
                        // lands at row 5 through the j+3 case.
                        if (Tabs[i, j].Token.PodePularLinhasEmBranco() &&
                            BoardTabinColunaLinha(i, j + 1) != null && BoardTabinColunaLinha(i, j + 1).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 2) != null && BoardTabinColunaLinha(i, j + 2).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 3) != null && BoardTabinColunaLinha(i, j + 3).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 4) != null && BoardTabinColunaLinha(i, j + 4).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 5) != null && Tabs[i, j + 5].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[i, j].Token, i, j + 5);
                            tentanovamente = true;
                            // break ends this row's column scan after one move; setting
                            // tentanovamente makes the outer while scan everything again.
                            break;
                        }
                        else if (Tabs[i, j].Token.PodePularLinhasEmBranco() &&
                            BoardTabinColunaLinha(i, j + 1) != null && BoardTabinColunaLinha(i, j + 1).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 2) != null && BoardTabinColunaLinha(i, j + 2).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 3) != null && BoardTabinColunaLinha(i, j + 3).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 4) != null && Tabs[i, j + 4].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[i, j].Token, i, j + 4);
                            tentanovamente = true;
                            break;
                        }
                        else if (Tabs[i, j].Token.PodePularLinhasEmBranco() &&
                            BoardTabinColunaLinha(i, j + 1) != null && BoardTabinColunaLinha(i, j + 1).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 2) != null && BoardTabinColunaLinha(i, j + 2).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 3) != null && Tabs[i, j + 3].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[i, j].Token, i, j + 3);
                            tentanovamente = true;
                            break;
                        }
                        else if (Tabs[i, j].Token.PodePularLinhasEmBranco() &&
                            BoardTabinColunaLinha(i, j + 1) != null && BoardTabinColunaLinha(i, j + 1).IsInvisibleOrLocked() &&
                            BoardTabinColunaLinha(i, j + 2) != null && Tabs[i, j + 2].PodeCairAqui())
                        {
                            DerrubaObjeto(Tabs[i, j].Token, i, j + 2);
                            tentanovamente = true;
                            break;
                        }
                        else
                        {
                            // Ordinary case: the loop covers row j+1 only, so a token moves one
                            // tab per order, and longer drops build up over repeated scans and
                            // passes.
                            for (int k = j + 1; k <= j + 1; k++)
                            {
                                if (Tabs[i, k].PodeCairAqui())
                                {
                                    DerrubaObjeto(Tabs[i, j].Token, i, j + 1);
                                    tentanovamente = true;
                                    break;
                                }
                                if (Tabs[i, k].Visible && !Tabs[i, k].TemObjectoPodePular())
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Cair de Lado Baixo
        tentanovamente = true;
        while (tentanovamente)
        {
            tentanovamente = false;
            // Columns are scanned from the right and rows from the top. A token tries row j+1 in
            // column i-1 first, then i+1; the target must accept both the fall and side flow, and
            // the token must be at its own tab (NaPosicaoAnexado).
            for (i = Info.TotalColunas - 1; i > 0; i--)
            {
                for (j = 0; j < Info.TotalLinhas - 2; j++)
                {
                    if (TemObjetoPodeCair(i, j))
                    {
                        if (Tabs[i - 1, j + 1].PodeCairAqui() && Tabs[i - 1, j + 1].PodeReceberEscorrendoLaterais())
                        {
                            if (!Tabs[i, j].Token || Tabs[i, j].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[i, j].Token, i - 1, j + 1);
                                tentanovamente = true;
                                break;
                            }
                        }
                        if (Tabs[i + 1, j + 1].PodeCairAqui() && Tabs[i + 1, j + 1].PodeReceberEscorrendoLaterais())
                        {
                            if (!Tabs[i, j].Token || Tabs[i, j].Token.NaPosicaoAnexado())
                            {
                                DerrubaObjeto(Tabs[i, j].Token, i + 1, j + 1);
                                tentanovamente = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
    }

    private void DerrubaObjeto(Token AToken, int Col, int Row)
    {
        // Hands the move to Token.Derruba; a null token is ignored.
        if (AToken != null)
        {
            AToken.Derruba(Col, Row);
        }
    }

    private bool TemObjetoPodeEscorrerLaterais(int AColuna, int ALinha)
    {

        // Side sliding uses the same test as falling.
        return TemObjetoPodeCair(AColuna, ALinha);
    }
    #endregion

    #region Trocas/Hints

    public bool isPlaying()
    {
        // bsCompletedWaitFinish still counts as playing, so falls, matches and input keep running
        // while end effects resolve.
        return Status == BoardStatus.bsPlaying || Status == BoardStatus.bsCompletedWaitFinish;
    }
    /// <summary>
    /// In help-swap mode, it points down at tab (5,2) once and clears the mode. Otherwise it
    /// collects every swap of a focusable token with a neighbour that makes CombinaCom true, sorts
    /// them by QtdeMatch and points at the best origin; with no swap, it points at the first
    /// focusable onboard power-up. Returns false only when neither exists. OnlyCheck hides just the
    /// swap arrow: the power-up arrow is still shown.
    /// </summary>
    public bool ShowHint(bool OnlyCheck = false)
    {
        if (ShowingHelpSwapMode)
        {
            board.ShowingHelpSwapMode = false;
            LevelInterface.instance.HintArrow.Show(HintArrowDirection.Down, board.BoardTabinColunaLinha(5, 2).transform.position);
            return true;
        }

        // Cria lista com todas opções válidas
        ValidMovimentList.Clear();
        Token currentToken = null;
        foreach (BoardTab tab in Tabs)
        {
            if (tab.Token)
            {
                currentToken = tab.Token;
                // Each block names the neighbour to swap with and the two cells that must match
                // this token after the swap; the first tests the right neighbour and columns +2
                // and +3 on the same row. The two straight-line blocks test the neighbour with
                // TemAlgoLivraParaMover and the rest use PodeFocar(true).
                if (currentToken.PodeFocar(true))
                {
                    // 1a linha
                    if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha))
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 2, currentToken.AnexadoEm.Linha),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 3, currentToken.AnexadoEm.Linha)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Right));
                    }

                    // X--
                    // --X
                    // X--
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha + 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha + 2)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Right));
                    }

                    // X-X
                    // --X
                    // --X
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha - 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha + 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Right));
                    }

                    // X--
                    // --X
                    // --X
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha - 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha - 2)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Right));
                    }


                    //-----
                    // TROCANDO O FOCO DE TOKEN
                    // 2a Linha
                    if (TemAlgoLivraParaMover(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha))
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 2, currentToken.AnexadoEm.Linha),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 3, currentToken.AnexadoEm.Linha)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Left));
                    }

                    // --X
                    // X--
                    // --X
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha + 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha + 2)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Left));
                    }

                    // --X
                    // X--
                    // X--
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha - 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha - 2)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Left));
                    }

                    // --X
                    // X--
                    // --X
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha - 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha + 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha), HintArrowDirection.Left));
                    }


                    //---
                    // 3a Linha
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha - 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 2, currentToken.AnexadoEm.Linha - 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1), HintArrowDirection.Up));
                    }

                    // --X
                    // XX-
                    // --X
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha - 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha - 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1), HintArrowDirection.Up));
                    }

                    // --X
                    // XX-
                    // XX-
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha - 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 2, currentToken.AnexadoEm.Linha - 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1), HintArrowDirection.Up));
                    }

                    // -X-
                    // -X-
                    // -X-
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 2),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 3)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha - 1), HintArrowDirection.Up));
                    }


                    //------
                    // 4a Linha 
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha + 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 2, currentToken.AnexadoEm.Linha + 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1), HintArrowDirection.Down));
                    }

                    // X-X
                    // -XX
                    // X-X
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha + 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna + 1, currentToken.AnexadoEm.Linha + 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1), HintArrowDirection.Down));
                    }

                    // X-X
                    // -XX
                    // -XX
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 1, currentToken.AnexadoEm.Linha + 1),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna - 2, currentToken.AnexadoEm.Linha + 1)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1), HintArrowDirection.Down));
                    }

                    // -X-
                    // -X-
                    // -X-
                    if (BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1)
                        && BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1).PodeFocar(true)
                        && currentToken.CombinaCom(BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 2),
                                BoardTokenInColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 3)))
                    {
                        ValidMovimentList.Add(new ValidMoviment(currentToken.AnexadoEm, BoardTabinColunaLinha(currentToken.AnexadoEm.Coluna, currentToken.AnexadoEm.Linha + 1), HintArrowDirection.Down));
                    }
                }
            }
        }

        // An ascending sort followed by Reverse puts the largest QtdeMatch first; List.Sort is not
        // stable, so the order among equal counts is not fixed.
        ValidMovimentList.Sort(delegate (ValidMoviment a, ValidMoviment b)
        {
            return a.QtdeMatch.CompareTo(b.QtdeMatch);
        });
        ValidMovimentList.Reverse();

        if (ValidMovimentList.Count > 0)
        {
            if (!OnlyCheck)
            {
                LevelInterface.instance.HintArrow.Show(ValidMovimentList[0].HintArrowDirection, ValidMovimentList[0].Origem.transform.position);
            }
            return true;
        }


        // Verificar se tem algum PowerUp onboard
        foreach (BoardTab tab in board.Tabs)
        {
            if (tab.Token)
            {
                currentToken = tab.Token;
                if ((currentToken.PodeFocar(true)) && currentToken.Info.IsOnboardPowerUp())
                {
                    LevelInterface.instance.HintArrowPowerUp.transform.position = currentToken.transform.position;
                    LevelInterface.instance.HintArrowPowerUp.gameObject.SetActive(true);
                    LevelInterface.instance.HintArrowPowerUp.GetComponent<Animator>().SetTrigger("Show");
                    return true;
                }
            }
        }
        return false;
    }

    private bool TemAlgoLivraParaMover(Token boardTokenInColunaLinha)
    {
        // The null test and Unity's bool conversion are both applied, so a destroyed token also
        // fails; the token must also be able to fall, be free of obstacles and be selectable.
        return boardTokenInColunaLinha != null
            && boardTokenInColunaLinha
            && boardTokenInColunaLinha.Info.PodeCair
            && boardTokenInColunaLinha.PresoPattern == TabObstacle.None
            && boardTokenInColunaLinha.Info.NaoPodeSelecionar == false;
    }
    #endregion



    #region BoardFading - Apresentação e Painéis

    /// <summary>
    /// Each tab's FadeIn receives a tenth of its distance from cell (1,7) as its first argument, so
    /// tab (4,3), 5 away, gets 0.5. OnComplete is called after the largest of those values.
    /// </summary>
    public void FadeIn(Action OnComplete)
    {
        BoardCamera.enabled = true;

        float TotalTime = 0;
        float Delay = 0;
        foreach (BoardTab tab in Tabs)
        {
            Delay = Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(1, 7)) / 10;
            if (TotalTime < Delay)
            {
                TotalTime = Delay;
            }
            tab.FadeIn(Delay, 0.3f);
        }

        DOVirtual.DelayedCall(TotalTime, () => { OnComplete.Invoke(); });
    }

    /// <summary>
    /// Sets bsNotCompleted, which makes isPlaying false, then fades only tabs that are visible or
    /// carry a border or corner, each given a tenth of its distance from (TotalColunas, 7); with 9
    /// columns, tab (5,4) gets 0.5.
    /// </summary>
    public void FadeOut()
    {
        Status = BoardStatus.bsNotCompleted;
        foreach (BoardTab tab in Tabs)
        {
            if (tab)
            {
                if (tab.Visible || tab.Border1 != "" || tab.Border2 != "" || tab.Quina1 || tab.Quina2 || tab.Quina3 || tab.Quina4)
                {
                    tab.FadeOut(Vector2.Distance(new Vector2(tab.Coluna, tab.Linha), new Vector2(Info.TotalColunas, 7)) / 10);
                }
            }
        }
    }

    public void StartGame()
    {
        Status = BoardStatus.bsPlaying;
        MasterAudio.PlaySound("sfx-frame-show");
        // A second sweep catches triples made by a retyped neighbour in cells the first backward
        // scan had already passed.
        TrocaRepetidos();
        TrocaRepetidos();
        if (LevelInterface.instance)
        {
            LevelInterface.instance.Show();
        }
    }

    /// <summary>
    /// Spawn tabs are marked before filling because FillWithTokens relies on the grid NewBoard
    /// built and the flags set here.
    /// </summary>
    public void StartBoard()
    {
        Statistics.Update();
        CreateSpawn();
        FillWithTokens();
    }




    #endregion

    public void Skip()
    {
        // Forces completion and runs JustCompletedEvents now and again at 0.5, 1 and 2 s; each run
        // that finds something to process sets LastMovementTickCount to -4, which pushes the level
        // finish further back.
        Status = BoardStatus.bsCompletedWaitFinish;
        JustCompletedEvents();
        Invoke("JustCompletedEvents", 0.5f);
        Invoke("JustCompletedEvents", 1f);
        Invoke("JustCompletedEvents", 2f);
    }

    public Token RandomToken() {
        return Token.RandomToken();
    }


    /// <summary>
    /// The IMP countdown drops only while IMPs exist, and every valid move adds to
    /// Statistics.Movements; with one IMP in Casual, two moves bring the countdown from 2 to 0.
    /// </summary>
    public void FezMovimentoValido() {
        if (ImpList.Count > 0)
        {
            MovementsToGrowImp--;
        }
        Statistics.Movements++;
    }
    /// <summary>
    /// Shuffles the IMPs on visible, unlocked tabs with a seed from the whole seconds of Time.time,
    /// then lets each try CheckGrowImp until one succeeds, so one call grows at most one IMP. Calls
    /// within the same second use the same seed and so the same order.
    /// </summary>
    private void CresceImp() {
        List<Token> clonedList = new List<Token>();
        foreach (Token imp in ImpList) {
            if (!imp.AnexadoEm.IsInvisibleOrLocked()) {
                clonedList.Add(imp);
            }
        }
        GameUtils.Shuffle(clonedList, new System.Random((int)Time.time));
        foreach (Token imp in clonedList) {
            if (imp.CheckGrowImp()) {
                return;
            }
        }
    }

    public Sprite LevelItemSprite(string spriteId)
    {
        // Linear search by name; returns null when no atlas sprite has that name.
        return Sprites.FirstOrDefault(sprite => sprite.name == spriteId);
    }

    public Sprite getTokenSprite(string spriteId)
    {
        // Same lookup as LevelItemSprite.
        return Sprites.FirstOrDefault(sprite => sprite.name == spriteId);
    }

    /// <summary>
    /// Collects active plain tokens that can fall, shuffles them and drops the first
    /// porcentagemTokensToRemove share; once the tornado reaches the origin the rest swap in pairs
    /// from the end. With 0.25 and 30 tokens, 7 are dropped (7.5 truncated), pairs (22,21) down to
    /// (2,1) swap, and token 0, left without a partner, moves to the origin and back after a 1 s
    /// delay. At least one token must remain, since index 0 is read.
    /// </summary>
    public void FazShuffle(float porcentagemTokensToRemove, Vector3 originalPosition)
    {
        List<Token> tokensToShuffle = new List<Token>();
        FazendoShuffle = true;
        CheckNoMoreMoves = -5;
        // ParadoTickCount at -3 holds back idle-based checks while the shuffle starts.
        ParadoTickCount = -3;
        for (int col = Info.TotalColunas - 1; col >= 0; col--)
        {
            for (int row = Info.TotalLinhas - 1; row >= 0; row--)
            {
                if (Tabs[col, row].TemAlgo() && Tabs[col, row].Token.PodeCair()
                    && Tabs[col, row].Token.Info.TipoToken == TipoToken.Token && Tabs[col, row].Token.isActiveAndEnabled)
                {
                    tokensToShuffle.Add(Tabs[col, row].Token);
                }
            }
        }
        GameUtils.Shuffle(tokensToShuffle, new System.Random((int)Time.time));
        tokensToShuffle.RemoveRange(0, (int)(tokensToShuffle.Count * porcentagemTokensToRemove));
        Transform furacao = PoolManager.Pools["BoardItems"].Spawn("Furacao", originalPosition, Quaternion.identity);
        furacao.localScale = new Vector3(0, 0, 1);
        furacao.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
        // After the 0.2 s pop-in, the tornado pulses to 1.1 scale in 0.1 s steps for 30 loops,
        // about 3 s.
        furacao.DOScale(Vector3.one * 1.1f, 0.1f).SetDelay(0.2F).SetEase(Ease.InOutSine).SetLoops(30, LoopType.Yoyo);
        furacao.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        DOTween.ToAlpha(() => furacao.GetComponent<SpriteRenderer>().color, x => furacao.GetComponent<SpriteRenderer>().color = x, 1, 1.5f);
        furacao.transform.DOMove(Vector3.zero, 0.7F).OnComplete(() =>
        {
            for (int i = (tokensToShuffle.Count - 1); i >= 0; i -= 2)
            {
                Token token = tokensToShuffle[i];
                Token tokenCom = null;
                if (i > 0)
                {
                    tokenCom = tokensToShuffle[i - 1];
                }
                if (token && tokenCom && !token.FazendoShuffleCom && !tokenCom.FazendoShuffleCom)
                {
                    token.FazShuffleCom(tokenCom);
                }
            }
            if (!tokensToShuffle[0].FazendoShuffleCom)
            {
                tokensToShuffle[0].transform.DOMove(Vector3.zero, 1).SetLoops(2, LoopType.Yoyo).SetDelay(1);
            }
        });
        // The fade-out starts at 3 s and ends at 4.5 s, matching the 4.5 s interface block; only
        // then are the FazendoShuffleCom links cleared, FazendoShuffle released and
        // CheckNoMoreMoves set to -1.
        DOTween.ToAlpha(() => furacao.GetComponent<SpriteRenderer>().color, x => furacao.GetComponent<SpriteRenderer>().color = x, 0, 1.5f).SetEase(Ease.InBack).SetDelay(3).OnComplete(() =>
        {
            furacao.GetComponentInChildren<ParticleSystem>().Stop();
            PoolManager.Pools["BoardItems"].Despawn(furacao.transform, 2);
            CheckNoMoreMoves = -1;
            foreach (Token token in TokenList)
            {
                token.FazendoShuffleCom = null;
            }
            FazendoShuffle = false;
        });
        Main.main.SetBlockedUiTickCount(4.5f);
    }

    /// <summary>
    /// Returns false as soon as any fall-capable token without an obstacle reports PodeCair()
    /// false; Update then zeroes ParadoTickCount and waits before testing for moves.
    /// </summary>
    public bool EstaTudoRealmenteParado()
    {
        bool parado = true;
        foreach (Token token in board.TokenList)
        {
            if (token.Info.PodeCair && token.PresoPattern == TabObstacle.None && !token.PodeCair())
            {
                parado = false;
                break;
            }
        }
        return parado;
    }

    public bool HasMovementsAvailable() {
        // Always true outside challenge mode; in challenge mode, a limit of 25 with 24 moves used
        // is true and with 25 used is false.
        return Main.main.player.SaveData.GameMode != GameMode.gmChallenge || (Main.main.player.SaveData.GameMode == GameMode.gmChallenge && (Info.MovementsLimit - board.Statistics.Movements) > 0);
    }

    public bool HasTimeLeft() {
        // Always true outside timed mode; in timed mode it is true while TimePlaying is below
        // TimeLimit, and TimePlaying grows only after the first move.
        return Main.main.player.SaveData.GameMode != GameMode.gmTimed || (Main.main.player.SaveData.GameMode == GameMode.gmTimed && (Info.TimeLimit - board.Statistics.TimePlaying) > 0);
    }

    public bool IsReplayingLevel() {
        // True when the save data already marks the current level as completed.
        return Main.main.player.SaveData.CurrentLevelInfo().Completed;
    }

    public void GlowGoldenTile()
    {
        // Pulses every tab that still has a gold tile value above 0.
        foreach (BoardTab tab in Tabs)
        {
            if (tab.GoldTile > 0)
            {
                tab.GlowGoldTile();
            }
        }
    }

    public void SomeHintArrows()
    {
        // Hides just the power-up hint arrow, through its animator trigger and only when it is
        // active; the swap hint arrow is left as it is.
        if (LevelInterface.instance.HintArrowPowerUp.gameObject.activeSelf)
        {
            LevelInterface.instance.HintArrowPowerUp.GetComponent<Animator>().SetTrigger("Hide");
        }
    }
}
