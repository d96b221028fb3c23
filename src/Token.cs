/*
 * Runs one board piece through its whole pooled lifetime. Init sets its type and cell. Update
 * slides the transform toward the attached cell and fades Alpha in or out, while FixedUpdate ticks
 * timers, editor labels and power-up highlights. The touch handlers call TrocaPosicoes, and its
 * tween ends in AcabouSwap, which runs CheckCombinandoCom on both pieces and then reverts the
 * swap, explodes power-ups or calls FazCombinacao. FazCombinacao either merges four or more free
 * pieces into one that leaves a power-up through SpawnAoMorrer, or kills each piece through
 * KillMatch and Mata. Pieces leave through Despawn into the "BoardItems" pool, whose OnDespawned
 * callback updates objectives, trophies, board lists and key and lock slots, while the AnexadoEm
 * setter keeps each cell's Token back-reference in step.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;
using TMPro;
using UnityEngine.EventSystems;

public class Token : MonoBehaviour {

	[Header("Runtime")]
	public bool Aparecendo = true;
	/// <summary>
	/// Written only by SetBlocked; code that sets Blocked back to false leaves the last reason in
	/// place.
	/// </summary>
	public string BlockedReason = "";
	[Header("Config")]
	public TokenInfo Info;

	public SpriteRenderer tokenSprite;
	public TokenPowerUpAnimation TokenSpritePowerUpAnimation;
	public SpriteRenderer tokenSpriteUpLayer;

	public SpriteRenderer ItemSprite;
	public ParticleSystem LevelItemParticle;

	public GameObject FocoPoder;
	public GameObject FocoPoderTop;
	public GameObject NotValid;

	public TextMeshPro EditorLabel;
	public TextMeshPro LabelDebug;
	public SpriteRenderer LockMask;
	public SpriteRenderer Rock;
	public SpriteRenderer StoneLava;
	public SpriteRenderer LockGlow;
	public SpriteRenderer Key;
	/// <summary>
	/// Only shown in editor mode, where FixedUpdate ties LabelDebug's visibility to it; OnSpawned
	/// clears it.
	/// </summary>
	public bool TokenFixo;
	/// <summary>
	/// Fade factor from 0 to 1, multiplied in Update by the cell sprite's alpha to give the colour
	/// of every renderer on the piece.
	/// </summary>
	public float Alpha = 1f;
	[Header("Obstacles")]
	public SpriteRenderer Obstacle;
	/// <summary>
	/// True while a DOTween swap or power-up intro runs; Update does not slide the piece and
	/// PodeFocar and PodeCair refuse it meanwhile.
	/// </summary>
	public bool AnimandoTween = false;
	/// <summary>
	/// Set by Derruba and cleared on landing in Update, where it decides whether the landing bounce
	/// is queued.
	/// </summary>
	public bool Caindo = false;
	/// <summary>
	/// Once set, Update lowers Alpha every frame and calls Extermina when it reaches 0.
	/// </summary>
	public bool Morrendo = false;
	public bool Blocked = false;
	/// <summary>
	/// Passed to the four neighbouring cells' QuebraSeTiverAlgo whenever this piece breaks its
	/// sides.
	/// </summary>
	public int BlockedID = 0;
	public void SetBlocked(string Reason)
	{
		Blocked = true;
		BlockedReason = Reason;
	}
	/// <summary>
	/// Frame countdown: the AnexadoEm setter sets 5, OnSpawned 2, and Update sets 1 while sliding
	/// and subtracts one per frame, so a piece can be focused only after it has stood still for a
	/// few frames.
	/// </summary>
	public int EmMovimento = 0;
	/// <summary>
	/// While positive, PodeCombinar and PodeCair refuse the piece; FixedUpdate lowers it by
	/// fixedDeltaTime each step.
	/// </summary>
	float BlockedMatchTickCount = 0f;
	/// <summary>
	/// Seconds spent with no attached cell; FixedUpdate calls Extermina once it passes 3.
	/// </summary>
	float DesanexadoTickCount = 0f;

	[SerializeField]
	BoardTab _anexadoem;
	[SerializeField]
	BoardTab _lastanexadoem;
	[SerializeField]
	TabObstacle _presoPattern;
	[SerializeField]
	List<Token> CombinandoCom;
	[Header("RuntimeConfig")]
	List<Token> CombinandoComHintColuna = new List<Token>();
	List<Token> CombinandoComHintLinha = new List<Token>();
	List<Token> CombinandoComColuna;
	List<Token> CombinandoComLinha;
	/// <summary>
	/// Partner during a shuffle, set on both pieces by FazShuffleCom; FixedUpdate drops it when the
	/// partner is inactive or no longer points back here.
	/// </summary>
	public Token FazendoShuffleCom;
	/// <summary>
	/// Partner during a swap, set on both pieces by TrocaPosicoes and cleared on both at the end of
	/// AcabouSwap.
	/// </summary>
	public Token FazendoSwapCom;
	/// <summary>
	/// Frames left before checking whether to play the landing bounce; Update sets it to 4 on
	/// landing.
	/// </summary>
	int NeedCheckPrecisaQuicar = 0;
	/// <summary>
	/// Number parsed from the sprite name by TrocaTipo, or -1 for any type other than Token;
	/// matching compares this value, not the sprite.
	/// </summary>
	public int TokenID;
	public Token TokenForCheckHint;
	private TokenSelecionadoEffect _TokenSelecionadoEffect;
	/// <summary>
	/// Scales how fast Update fades the piece out while Morrendo is set; Mata stores its argument
	/// here.
	/// </summary>
	public float FadeOutMultiplier = 1f;

	#region auto-properties
	/// <summary>
	/// Assigning records the old cell in _lastanexadoem, clears the old cell's Token only when
	/// moving to a different cell, and claims the new cell. It also sets EmMovimento to 5 and
	/// resets a positive board LastMovementTickCount. Assigning null still records the old cell,
	/// which is how Despawn leaves OnDespawned a position to use.
	/// </summary>
	public BoardTab AnexadoEm
	{
		get
		{
			return _anexadoem;
		}
		set
		{
			_lastanexadoem = _anexadoem;
			if (_anexadoem != null && _anexadoem != value)
				_anexadoem.Token = null;
			_anexadoem = value;
			if (_anexadoem != null)
			{
				_anexadoem.Token = this;
				_anexadoem.OldColor = Color.black;
				EmMovimento = 5;
				if (Board.board.LastMovementTickCount > 0f)
					Board.board.LastMovementTickCount = 0f;
			}
		}
	}
	public int CombinandoComTotal
	{
		get
		{
			return CombinandoCom.Count;
		}
	}

	/// <summary>
	/// Setting BigRock turns on the Rock sprite and spawns the eight surrounding pieces Bigrock_01
	/// to Bigrock_08 in the order top-left, top, top-right, left, right, down-left, down,
	/// down-right, so a cell must already be attached. Any other value hides Rock, shows Obstacle
	/// for every pattern except None and picks the chain or first ice sprite.
	/// </summary>
	public TabObstacle PresoPattern
	{
		get
		{
			return _presoPattern;
		}
		set
		{
			_presoPattern = value;
			if (_presoPattern == TabObstacle.BigRock)
			{
				Rock.gameObject.SetActive(true);
				if (AnexadoEm.TopLeft)
					AnexadoEm.TopLeft.SpawnToken(false, TipoToken.Bigrock_01);
				if (AnexadoEm.Top)
					AnexadoEm.Top.SpawnToken(false, TipoToken.Bigrock_02);
				if (AnexadoEm.TopRight)
					AnexadoEm.TopRight.SpawnToken(false, TipoToken.Bigrock_03);
				if (AnexadoEm.Left)
					AnexadoEm.Left.SpawnToken(false, TipoToken.Bigrock_04);
				if (AnexadoEm.Right)
					AnexadoEm.Right.SpawnToken(false, TipoToken.Bigrock_05);
				if (AnexadoEm.DownLeft)
					AnexadoEm.DownLeft.SpawnToken(false, TipoToken.Bigrock_06);
				if (AnexadoEm.Down)
					AnexadoEm.Down.SpawnToken(false, TipoToken.Bigrock_07);
				if (AnexadoEm.DownRight)
					AnexadoEm.DownRight.SpawnToken(false, TipoToken.Bigrock_08);
			}
			else
			{
				Rock.gameObject.SetActive(false);
				Obstacle.gameObject.SetActive(_presoPattern != TabObstacle.None);

				if (_presoPattern == TabObstacle.Chain)
					Obstacle.sprite = Board.board.getTokenSprite("chain");

				if (_presoPattern == TabObstacle.Ice)
					Obstacle.sprite = Board.board.getTokenSprite("ice_01");
			}

			// Key and level-item sorting depends on whether an obstacle covers the piece, so it is
			// redone on every change.
			if (Info.isKey())
				ConfigureKeySortingOrder();
			
			if (Info.TipoToken == TipoToken.LevelItem)
				ConfigureLevelItemSortingOrder();
				

		}
	}
	#endregion

	public Transform cashedTransform;
	/// <summary>
	/// Caches the transform and creates the match lists once per pooled instance, before any
	/// OnSpawned or Init can touch them; the power-up sprite animation stays off until
	/// AnimateEffectIfPowerUp turns it on.
	/// </summary>
	void Awake()
	{
		cashedTransform = transform;
		_TokenSelecionadoEffect = gameObject.GetComponent<TokenSelecionadoEffect>();
		CombinandoCom = new List<Token>();
		CombinandoComLinha = new List<Token>();
		CombinandoComColuna = new List<Token>();
		_transform = transform;
		TokenSpritePowerUpAnimation.enabled = false;
	}

	void Start()
	{
	}

	/// <summary>
	/// Blocked makes this run once per life of the piece: a second call returns at once. A power-up
	/// that goes off while LastPowerUpTickCount is still below 1 during play extends the chain, so
	/// three quick explosions count 1, 2, 3, and trophy 7 keeps the highest chain whenever
	/// CanCheckChainExplosion has run out. A slower explosion starts a new chain at 1.
	/// </summary>
	private void ExplodePowerUp()
	{
		Board.board.SomeHintArrows();
		if (Blocked)
			return;

		Blocked = true;

		//CHAIN ALGUM
		if (Board.board.LastPowerUpTickCount < 1f && Board.board.Status == BoardStatus.bsPlaying)
		{
			Board.board.ChainedPowerUps++;
			if (Board.CanCheckChainExplosion <= 0f && Board.board.ChainedPowerUps > Main.main.player.SaveData.GetTrophySave(7).Value)				
				Main.main.player.SaveData.GetTrophySave(7).Value = Board.board.ChainedPowerUps;
		
		}
		else
			Board.board.ChainedPowerUps = 1;
		Board.board.LastPowerUpTickCount = 0;


		//FAZ LISTA
		List<BoardTab> ToKillList = new List<BoardTab>();
		// Target cells form a diamond around the piece: Dynamite takes the 4 cells at distance 1,
		// Bomb the 12 cells with column plus row distance up to 2, and TNTBarrel the 24 cells up
		// to distance 3. Off-board lookups may add null entries, which the loop below skips.
		switch(Info.TipoToken)
		{
			case TipoToken.PowerUp_Dynamite:
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha + 1));
			break;
			case TipoToken.PowerUp_Bomb:
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha - 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha + 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 2, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 2, AnexadoEm.Linha));
			break;
			case TipoToken.PowerUp_TNTBarrel:
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha - 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha - 3));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha + 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna, AnexadoEm.Linha + 3));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha - 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 1, AnexadoEm.Linha + 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 2, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 2, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 2, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna - 3, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha - 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 1, AnexadoEm.Linha + 2));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 2, AnexadoEm.Linha));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 2, AnexadoEm.Linha - 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 2, AnexadoEm.Linha + 1));
				ToKillList.Add(Board.board.BoardTabinColunaLinha(AnexadoEm.Coluna + 3, AnexadoEm.Linha));
				Main.main.player.SaveData.GetTrophySave(5).Value++;
			break;
		}

		//APLICA POWERUP EM QUEM TIVER NA LISTA
		float _Delay = 0.015f;
		// Each direction keeps its own delay counter growing by 0.015 s, so the blast ripples
		// outward. For a Bomb the right-hand cells (c+1,r), (c+1,r-1), (c+1,r+1), (c+2,r) get
		// 0.015, 0.03, 0.045 and 0.06 in list order. Column difference is tested before row
		// difference, and the last delay handed out is reused for the piece's own death animation.
		float DelayAcaoDireita = _Delay;
		float DelayAcaoEsquerda = _Delay;
		float DelayAcaoBaixo = _Delay;
		float DelayAcaoCima = _Delay;
		float Delay = 0f;
		Random.Range(1, 2000);
		// Missing, invisible or locked cells get no particle and use up no delay step.
		foreach (BoardTab T in ToKillList)
		{
			if (T && !T.IsInvisibleOrLocked())
			{
				if (AnexadoEm.Coluna < T.Coluna)
				{
					Delay = DelayAcaoDireita;
					DelayAcaoDireita += _Delay;
				}
				else if (AnexadoEm.Coluna > T.Coluna)
				{
					Delay = DelayAcaoEsquerda;
					DelayAcaoEsquerda += _Delay;
				}
				else if (AnexadoEm.Linha > T.Linha)
				{
					Delay = DelayAcaoBaixo;
					DelayAcaoBaixo += _Delay;
				}
				else if (AnexadoEm.Linha < T.Linha)
				{
					Delay = DelayAcaoCima;
					DelayAcaoCima += _Delay;
				}
				// Hands the cell, its delay and the blast origin to BombParticle, which carries
				// out the effect on that cell.
				BombParticle.Spawn(T, Delay, transform.position);
			}
		}

		//Effeito Explosao Central
		PathologicalGames.PoolManager.Pools["BoardItems"].Spawn("BombExplosion", transform.position, Quaternion.identity);

		//EFEITO NO PROPRIO TOKEN
		AnexadoEm.ScaleUpDownAndKillToken(Delay);

		//SOM
		switch (Info.TipoToken)
		{
			case TipoToken.PowerUp_Dynamite:
				MasterAudio.PlaySound("sfx_dynamite");
				MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.2f);
				break;
			case TipoToken.PowerUp_Bomb:
				MasterAudio.PlaySound("sfx_bomb");
				MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.2f);
				MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.5f);
				break;
			case TipoToken.PowerUp_TNTBarrel:
				MasterAudio.PlaySound("sfx_tnt");
				MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.2f);
				MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.5f);
				MasterAudio.PlaySound("sfx_fireburn", 1f, null, 0.7f);
				break;
		}

		//EFEITOS DE CAMERA
		CameraPlay.CurrentCamera = Board.board.BoardCamera;
		// Dynamite gets a shorter pinch and shockwave than the two larger power-ups.
		if (Info.TipoToken == TipoToken.PowerUp_Dynamite)
		{
			CameraPlay.Pinch(CameraPlay.PosScreenX(transform.position), CameraPlay.PosScreenY(transform.position), 0.2f, 0.05f);
			CameraPlay.Shockwave(CameraPlay.PosScreenX(transform.position), CameraPlay.PosScreenY(transform.position), 1f, 0.25f);
		}
		else
		{
			CameraPlay.Pinch(CameraPlay.PosScreenX(transform.position), CameraPlay.PosScreenY(transform.position), 0.2f, 0.2f);
			CameraPlay.Shockwave(CameraPlay.PosScreenX(transform.position), CameraPlay.PosScreenY(transform.position), 1f, 1f);
		}
	}

	/// <summary>
	/// False for level items and for keys and locks, which must not be killed by this
	/// route.
	/// </summary>
	public bool PodeSerMorto()
	{
		return Info.TipoToken != TipoToken.LevelItem && (Info.TipoToken < TipoToken.Key1 || Info.TipoToken > TipoToken.Lock4);
	}

	/// <summary>
	/// Kills the key and item tweens and drops the piece from the board's TokenList, so a pooled
	/// instance brings no running animation or stale list entry into its next use.
	/// </summary>
	public void OnDisable()
	{
		if (Key.gameObject.activeSelf)
			Key.gameObject.SetActive(false);
		StoneLava.gameObject.SetActive(false);
		Board.board.TokenList.Remove(this);
		if (Info.TipoToken == TipoToken.LevelItem)
		{
			ItemSprite.transform.DOKill(false);
		}
		if (Info.isKey())
		{
			Key.transform.DOKill(false);
		}
	}

	/// <summary>
	/// Coroutine: waits _Delay seconds, then shrinks the piece over 0.5 × Speed seconds, but only
	/// if the cell had nothing to break and Mata agreed to start the death. Blocked is cleared in
	/// every case.
	/// </summary>
	public IEnumerator KillToken(float _Delay, float Speed = 1)
	{
		yield return new WaitForSeconds(_Delay);
		if (!AnexadoEm.QuebraSeTiverAlgo() && Mata(1, true))
			transform.DOScale(new Vector3(0, 0, 1), 0.5f * Speed);
		Blocked = false;
	}

	#region Spawn e Despawn
	/// <summary>
	/// Pool spawn callback: resets every field and child renderer that a previous life may have
	/// changed, assigns PresoPattern through its setter so the obstacle visuals are hidden, and
	/// registers the piece in TokenList last.
	/// </summary>
	public void OnSpawned()//TokenList
	{
		ItemSprite.enabled = true;
		ItemSprite.transform.localScale = Vector3.one;
		tokenSprite.enabled = true;
		tokenSprite.transform.localScale = Vector3.one;
		tokenSprite.transform.localEulerAngles = Vector3.zero;
		Quicando = false;
		Obstacle.transform.localScale = Vector3.one;
		TokenFixo = false;
		LockGlow.gameObject.SetActive(false);
		Rock.sprite = Board.board.getTokenSprite("bigrock_09");
		Key.gameObject.SetActive(false);
		StoneLava.gameObject.SetActive(false);
		JaChecouLaterais = false;
		Rock.gameObject.SetActive(false);
		PresoPattern = TabObstacle.None;
		tokenSprite.color = Color.white;
		BlockedID = 0;
		ItemSprite.transform.localEulerAngles = Vector3.zero;
		ItemSprite.transform.localScale = Vector3.one;
		ItemSprite.gameObject.SetActive(false);
		Info.PodeCair = true;
		transform.eulerAngles = Vector3.zero;
		FadeOutMultiplier = 1f;
		transform.localScale = Vector3.one;
		tokenSprite.transform.localScale = Vector3.one;
		Board.board.ParadoTickCount = 0;
		EmMovimento = 2;
		TempoParado = 0f;
		tokenSprite.sortingOrder = 5;
		Aparecendo = true;
		AnimandoTween = false;
		Morrendo = false;
		Blocked = false;
		tokenSprite.transform.localScale = Vector3.one;
		JaQuebrouCoisasEmbaixo = false;
		SpawnAoMorrer = "";
		Rotation = 0f;
		PresoPattern = TabObstacle.None;
		tokenSprite.enabled = true;

		Board.board.TokenList.Add(this);
	}

	/// <summary>
	/// Pool despawn callback. It first spawns whatever SpawnAoMorrer asks for on the last cell: one
	/// of the three power-ups, an Imp, or, for any other non-empty name, a plain Token given that
	/// sprite. Then it detaches the piece, removes it from the board lists, counts objectives and
	/// trophies during play, and frees the board's key or lock slot.
	/// </summary>
	public void OnDespawned()//TokenList
	{


		TokenSpritePowerUpAnimation.enabled = false;
		// Despawn clears AnexadoEm before handing the piece to the pool, so the setter has
		// already moved the cell into _lastanexadoem; AnexadoEm is only the fallback when no
		// last cell was recorded.
		var TempAnexadoEm = _lastanexadoem;
		if (!TempAnexadoEm)
			TempAnexadoEm = AnexadoEm;
		if (SpawnAoMorrer == "PowerUp_Dynamite")
			Board.board.Tabs[TempAnexadoEm.Coluna, TempAnexadoEm.Linha].SpawnToken(true, TipoToken.PowerUp_Dynamite);
		else if (SpawnAoMorrer == "PowerUp_TNTBarrel")
			Board.board.Tabs[TempAnexadoEm.Coluna, TempAnexadoEm.Linha].SpawnToken(true, TipoToken.PowerUp_TNTBarrel);
		else if (SpawnAoMorrer == "PowerUp_Bomb")
			Board.board.Tabs[TempAnexadoEm.Coluna, TempAnexadoEm.Linha].SpawnToken(true, TipoToken.PowerUp_Bomb);
		else if (SpawnAoMorrer == "Imp")
			Board.board.Tabs[TempAnexadoEm.Coluna, TempAnexadoEm.Linha].SpawnToken(true, TipoToken.Imp);
		else if (SpawnAoMorrer != "")
		{
			var NovoToken = Board.board.Tabs[TempAnexadoEm.Coluna, TempAnexadoEm.Linha].SpawnToken(true, TipoToken.Token);
			NovoToken.tokenSprite.sprite = Board.board.getTokenSprite(SpawnAoMorrer);
			NovoToken.TrocaTipo(SpawnAoMorrer);
			NovoToken.transform.localScale = new Vector3(0, 0, 1);
			NovoToken.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.InOutBounce);
		}
		// Clears the cell's Token only if it still points at this piece; otherwise only the field
		// is dropped so another piece's claim on the cell survives.
		if (AnexadoEm)
		{
			if (AnexadoEm.Token == this)
				AnexadoEm = null;
			else _anexadoem = null;
		}
		CombinandoCom.Clear();
		CombinandoComColuna.Clear();
		CombinandoComLinha.Clear();
		Board.board.TokenList.Remove(this);
		Board.board.ImpList.Remove(this);
		Board.board.LevelItemsList.Remove(this);
		// Outside editor mode a level item reports its sprite name to LevelObjectives on the way
		// out.
		if (!Board.board.EditorMode && Info.TipoToken == TipoToken.LevelItem)
		{
			LevelObjectives.instance.CrystalFound(ItemSprite.sprite.name);
		}
		// TotalTokensLivres goes down for plain tokens and level items.
		if (Info.TipoToken == TipoToken.Token || Info.TipoToken == TipoToken.LevelItem)
			Board.board.TotalTokensLivres--;
		if (Board.board.isPlaying())
		{
			if (Info.TipoToken == TipoToken.Rock)
				Board.board.Objectives.Rock.QtdeCompleted++;

			if (Info.TipoToken == TipoToken.Box)
				Board.board.Objectives.Box.QtdeCompleted++;

			// All four Earth variants count toward the Earth objective; only plain Earth also
			// raises trophy 11, and a gold nugget raises its own objective and trophy 1.
			if (Info.TipoToken == TipoToken.Earth || Info.TipoToken == TipoToken.EarthBomb || Info.TipoToken == TipoToken.EarthDynamite || Info.TipoToken == TipoToken.EarthTNTBarrel)
				Board.board.Objectives.Earth.QtdeCompleted++;

			if (Info.TipoToken == TipoToken.Earth)
				Main.main.player.SaveData.GetTrophySave(11).Value++;

			if (Info.TipoToken == TipoToken.EarthGoldNugget) {
				Board.board.Objectives.EarthGoldNugget.QtdeCompleted++;
				Main.main.player.SaveData.GetTrophySave(1).Value++;
			}

		}
		// The board holds at most one piece per key and lock slot, so a despawning key or lock
		// empties its slot, which the editor labels and key flights read.
		switch (Info.TipoToken)
		{
			case TipoToken.Key1:
				Board.board.Key1 = null;
			break;
			case TipoToken.Key2:
				Board.board.Key2 = null;
			break;
			case TipoToken.Key3:
				Board.board.Key3 = null;
			break;
			case TipoToken.Key4:
				Board.board.Key4 = null;
			break;
			case TipoToken.Lock1:
				Board.board.Lock1 = null;
			break;
			case TipoToken.Lock2:
				Board.board.Lock2 = null;
			break;
			case TipoToken.Lock3:
				Board.board.Lock3 = null;
			break;			
			case TipoToken.Lock4:
				Board.board.Lock4 = null;
			break;
		}

	}
	#endregion

	/// <summary>
	/// Shows the key child sprite in place of the normal token sprite and sorts it against any
	/// obstacle.
	/// </summary>
	public void ShowAndAnimateKey()
	{
		Key.gameObject.SetActive(true);
		tokenSprite.enabled = false;
		ConfigureKeySortingOrder();
	}

	/// <summary>
	/// Sorting order 52 when no obstacle pattern is set, 50 otherwise, so the item sits lower
	/// whenever an obstacle covers the piece.
	/// </summary>
	public void ConfigureLevelItemSortingOrder()
	{
		if (PresoPattern == TabObstacle.None)
			ItemSprite.sortingOrder = 52;
		else
			ItemSprite.sortingOrder = 50;
	}

	/// <summary>
	/// Same 52/50 rule as level items, applied to the key sprite and its first child.
	/// </summary>
	void ConfigureKeySortingOrder()
	{
		if (PresoPattern == TabObstacle.None)
		{
			Key.sortingOrder = 52;
			Key.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 52;
		}
		else
		{
			Key.sortingOrder = 50;
			Key.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 50;
		}
	}

	/// <summary>
	/// Picks uniformly among plain Token pieces that can fall right now; returns null when none
	/// qualify.
	/// </summary>
	public static Token RandomToken()
	{
		var TokenDisponivel = new List<Token>();
		foreach (Token T in Board.board.TokenList)
			if (T && T.PodeCair() && T.Info.TipoToken == TipoToken.Token)
				TokenDisponivel.Add(T);
		if (TokenDisponivel.Count > 0)
			return TokenDisponivel[Random.Range(0, TokenDisponivel.Count)];
		else
			return null;
	}

	/// <summary>
	/// Returns a random idle piece of a type other than Token from the first list if any were
	/// found, otherwise one from the second list, otherwise null.
	/// </summary>
	public static Token RandomTokenPreso()
	{
		var TokenDisponivel = new List<Token>();
		var TokenPresoDisponivel = new List<Token>();
		foreach (Token T in Board.board.TokenList)
			if (T && T.Info.TipoToken != TipoToken.Token)
			{
				if (!T.Aparecendo && !T.AnimandoTween && !T.Morrendo && !T.Blocked && T.BlockedMatchTickCount <= 0f && !DOTween.IsTweening(T.transform))
					TokenDisponivel.Add(T);
			}
			else if (T && T.Info.TipoToken == TipoToken.Token)
				if(T.PresoPattern != TabObstacle.None || T.AnexadoEm.GoldTile > 0)
					TokenPresoDisponivel.Add(T);
		if (TokenDisponivel.Count > 0)
			return TokenDisponivel[Random.Range(0, TokenDisponivel.Count)];
		else if (TokenPresoDisponivel.Count > 0)
			return TokenPresoDisponivel[Random.Range(0, TokenPresoDisponivel.Count)];
		else
			return null;
	}

	#region Eventos
	/// <summary>
	/// The click sound is chosen by obstacle before any gate, so a tap always gives feedback even
	/// when play is paused, out of moves, out of time or under a UI element.
	/// </summary>
	public void OnTokenTouch(ref Token _LastTokenTouched)
	{
		switch (PresoPattern)
		{
			case TabObstacle.Chain:
				MasterAudio.PlaySound("sfx_chain_click");
				break;

			case TabObstacle.Ice:
				MasterAudio.PlaySound("sfx_ice_click");
				break;

			default:
				MasterAudio.PlaySound("sfx_token_click");
				break;
		}
		if (Board.board.Status != BoardStatus.bsPlaying || Main.main.BlockedUITickCount > 0f)
			return;
		if (!Board.board.HasMovementsAvailable())
			return;
		if(!Board.board.HasTimeLeft())
			return;
		if (EventSystem.current.IsPointerOverGameObject())
			return;
		// A second tap on a dynamite, bomb or TNT barrel, while it is still the selected
		// piece, sets it off.
		if (Info.TipoToken >= TipoToken.PowerUp_Dynamite && Info.TipoToken <= TipoToken.PowerUp_TNTBarrel
			&& _LastTokenTouched == this)
		{
			ExplodePowerUp();
		}
		
		// A piece adjacent to the current selection swaps with it and clears the selection;
		// otherwise tapping selects this piece, or clears the selection if it was already
		// selected.
		if (PodeFocar())
		{
			if (EstaDoLadinho(_LastTokenTouched))
			{
				//Foca esse token, _LastTokenTouched trocan posição com ele
				TrocaPosicoes(_LastTokenTouched);
				_LastTokenTouched = null;
			}
			else
				_LastTokenTouched = (_LastTokenTouched != this) ? this : null;
		}
	}

	/// <summary>
	/// Drag path: entering a focusable piece next to the one already selected swaps them; without a
	/// selection nothing happens.
	/// </summary>
	public void OnTokenTouchEnter(ref Token _LastTokenTouched)
	{
		if (PodeFocar() && _LastTokenTouched != null)
		{
			if (EstaDoLadinho(_LastTokenTouched))
			{
				TrocaPosicoes(_LastTokenTouched);
				_LastTokenTouched = null;
			}
			return;
		}
	}

	//Inverte os tokens de posição
	private void TrocaPosicoes(Token trocaCom, bool Voltando = false)
	{
		// Swaps the cells of both pieces at once and tweens each to the other's position over 0.2
		// s. When Voltando is true this is the undo of a failed swap, and no AcabouSwap follows,
		// so the undo cannot trigger another check.
		if (!Board.board.HasMovementsAvailable())
			return;
		if(!Board.board.HasTimeLeft())
			return;
		trocaCom.TempoParado = -1f;
		TempoParado = -1f;
		Board.board.ParadoTickCount = 0f;
		FazendoSwapCom = trocaCom;
		trocaCom.FazendoSwapCom = this;
		// Both are cleared before reassigning. Assigning Temp straight away would make trocaCom's
		// setter later clear Temp.Token, which by then already points at this piece.
		var Temp = trocaCom.AnexadoEm;
		var Temp2 = AnexadoEm;
		trocaCom.AnexadoEm = null;
		this.AnexadoEm = null;
		this.AnexadoEm = Temp;
		trocaCom.AnexadoEm = Temp2;
		// Only this piece's tween ends in AcabouSwap; the partner's tween only toggles its
		// AnimandoTween flag.
		if (!Voltando)
		{
			transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(() => AnimandoTween = true).OnComplete(() => { AnimandoTween = false; AcabouSwap(); });
		}
		else
		{
			transform.DOMove(trocaCom.transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(() => AnimandoTween = true).OnComplete(() => AnimandoTween = false);
		}
		trocaCom.transform.DOMove(transform.position, 0.2f).SetEase(Ease.OutSine).OnStart(() => trocaCom.AnimandoTween = true).OnComplete(() => trocaCom.AnimandoTween = false);
		MasterAudio.PlaySound("sfx_token_swap");
		MasterAudio.PlaySound("sfx_token_move");
	}

	/// <summary>
	/// Runs after the swap tween: it resets the idle timers of both pieces and finds their matches.
	/// With no match anywhere, a power-up on either side explodes, or the swap is undone with an
	/// error sound. With a match it explodes any power-up involved, runs FazCombinacao for each
	/// side that matched, clears the partner links and reports a valid move.
	/// </summary>
	void AcabouSwap()
	{
		
		Board.board.ParadoTickCount = 0f;
		Board.board.CheckNoMoreMoves = 0f;
		AnimandoTween = false;
		FazendoSwapCom.AnimandoTween = false;
		TempoParado = 0f;
		FazendoSwapCom.TempoParado = 0f;
		CheckCombinandoCom();
		FazendoSwapCom.CheckCombinandoCom();
		transform.DOKill(true);
		FazendoSwapCom.DOKill(true);
		if (CombinandoComTotal == 0 && FazendoSwapCom.CombinandoComTotal == 0)
		{
			if (Info.IsOnboardPowerUp())
			{
				ExplodePowerUp();
				if (FazendoSwapCom.Info.IsOnboardPowerUp())
					FazendoSwapCom.ExplodePowerUp();
			}
			else if (FazendoSwapCom.Info.IsOnboardPowerUp())
				FazendoSwapCom.ExplodePowerUp();
			else
			{
				TrocaPosicoes(FazendoSwapCom, true);
				MasterAudio.PlaySound("sfx-wrong-move");
			}
			FazendoSwapCom.FazendoSwapCom = null;
			FazendoSwapCom = null;
			return;
		}

		//Caso tenha acontecido algum combo entao executa todos eles
		if (Info.IsOnboardPowerUp())
			ExplodePowerUp();
		if (FazendoSwapCom.Info.IsOnboardPowerUp())
			FazendoSwapCom.ExplodePowerUp();
		// A count above 1 means a line of three; each partner is checked again first so
		// FazCombinacao can merge crossing runs, such as an L or a T, through the partners' lists.
		if (CombinandoComTotal > 1)
		{
			for (int i = 0; i < CombinandoCom.Count; i++)
				CombinandoCom[i].CheckCombinandoCom();
			FazCombinacao();
		}
		if (FazendoSwapCom.CombinandoComTotal > 1)
		{
			for (int i = 0; i < FazendoSwapCom.CombinandoCom.Count; i++)
				FazendoSwapCom.CombinandoCom[i].CheckCombinandoCom();
			FazendoSwapCom.FazCombinacao();
		}
		FazendoSwapCom.CombinandoCom.Clear();
		CombinandoCom.Clear();
		FazendoSwapCom.FazendoSwapCom = null;
		FazendoSwapCom = null;

		Board.board.FezMovimentoValido();
	}

	/// <summary>
	/// True only for the four orthogonal neighbours; diagonal pieces, a null selection or a
	/// selection with no cell give false.
	/// </summary>
	private bool EstaDoLadinho(Token tokenSelecionado)
	{
		if (tokenSelecionado == null || !tokenSelecionado.AnexadoEm)
			return false;
		if ((tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha - 1)
			|| (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna - 1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha)
			|| (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha + 1)
			|| (tokenSelecionado.AnexadoEm.Coluna == AnexadoEm.Coluna + 1 && tokenSelecionado.AnexadoEm.Linha == AnexadoEm.Linha))
			return true;
		return false;
	}

	/// <summary>
	/// Uses the reduced focus check, so chained or iced plain tokens still count toward a line even
	/// though they cannot be selected.
	/// </summary>
	public bool PodeCombinar()
	{
		return PodeFocar(false) && BlockedMatchTickCount <= 0 && Info.TipoToken == TipoToken.Token;
	}

	/// <summary>
	/// The base check needs the piece settled, alive, attached, unblocked, fully faded in, not
	/// tweening and selectable by type; the full check also needs no obstacle and Info.PodeCair.
	/// </summary>
	public bool PodeFocar(bool _ChecagemCompleta = true)
	{
		bool __foco = EmMovimento == 0
			&& !Morrendo
			&& AnexadoEm != null
			&& !Blocked && !Aparecendo
			&& !AnimandoTween
			&& !Info.NaoPodeSelecionar;
		if (_ChecagemCompleta)
			__foco = __foco && PresoPattern == TabObstacle.None && Info.PodeCair;
		return __foco;
	}

	public bool NoFocoDoPoder()
	{
		return false;
	}
	#endregion

	/// <summary>
	/// Combinando is cleared every physics step; FazCombinacao sets it on pieces in a match so
	/// Update does not reset their TempoParado until the next step.
	/// </summary>
	public void FixedUpdate()
	{
		Combinando = false;
		if (!AnexadoEm)
		{
			DesanexadoTickCount += Time.deltaTime;
			if (DesanexadoTickCount > 3f)
				Extermina();
		}
		// Drops a shuffle partner that has been disabled or has moved on to another piece, so
		// Update's slide is not held back forever.
		if (FazendoShuffleCom != null && (!FazendoShuffleCom.gameObject.activeSelf || FazendoShuffleCom.FazendoShuffleCom != this))
			FazendoShuffleCom = null;

		// In editor mode collisions are off, and a piece whose cell now points at a different
		// piece is despawned and disabled.
		if (Board.board.EditorMode)
		{
			LabelDebug.gameObject.SetActive(TokenFixo);
			GetComponent<Collider2D>().enabled = false;
			if (AnexadoEm != null && AnexadoEm.Token != this)
			{
				if (PoolManager.Pools["BoardItems"].IsSpawned(transform))
					PoolManager.Pools["BoardItems"].Despawn(transform);
				gameObject.SetActive(false);
				return;
			}
			EditorLabel.gameObject.SetActive(false);
			// Editor labels show the key or lock number, red when the matching lock or key slot on
			// the board is empty and yellow when it is filled.
			switch (Info.TipoToken)
			{
				case TipoToken.Key1:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "1";
					EditorLabel.color = (Board.board.Lock1 == null) ? Color.red : Color.yellow;
				break;
				case TipoToken.Key2:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "2";
					EditorLabel.color = (Board.board.Lock2 == null) ? Color.red : Color.yellow;
				break;
				case TipoToken.Key3:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "3";
					EditorLabel.color = (Board.board.Lock3 == null) ? Color.red : Color.yellow;
				break;
				case TipoToken.Key4:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "4";
					EditorLabel.color = (Board.board.Lock4 == null) ? Color.red : Color.yellow;
				break;
				case TipoToken.Lock1:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "1";
					EditorLabel.color = (Board.board.Key1 == null) ? Color.red : Color.yellow;
				break;
				case TipoToken.Lock2:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "2";
					EditorLabel.color = (Board.board.Key2 == null) ? Color.red : Color.yellow;
				break;
				case TipoToken.Lock3:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "3";
					EditorLabel.color = (Board.board.Key3 == null) ? Color.red : Color.yellow;
				break;			
				case TipoToken.Lock4:
					EditorLabel.gameObject.SetActive(true);
					EditorLabel.text = "4";
					EditorLabel.color = (Board.board.Key4 == null) ? Color.red : Color.yellow;
				break;
			}
		}
		if (BlockedMatchTickCount > 0)
		BlockedMatchTickCount -= Time.fixedDeltaTime;

		// A plain token that was made unable to fall gets the ability back after one second
		// without moving.
		if (Info.TipoToken == TipoToken.Token && !Info.PodeCair && TempoParado >= 1)
			Info.PodeCair = true;

		// Highlights follow the active level power-up: FocoPoder for enum value 0 or Lightning,
		// FocoPoderTop for the others, each only on affected pieces; NotValid marks a hovered
		// piece the power-up would not affect.
		if (LevelPowerUpBar.instance)
		{
			if (LevelPowerUpBar.instance.ActivePowerUp == null)
			{
				FocoPoder.gameObject.SetActive(false);
				FocoPoderTop.gameObject.SetActive(false);
				NotValid.gameObject.SetActive(false);
			}
			else
			{
				FocoPoder.gameObject.SetActive((LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Sword || LevelPowerUpBar.instance.ActivePowerUp.PowerUp == LevelPowerUps.Lightning) && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
				FocoPoderTop.gameObject.SetActive(LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.Sword && LevelPowerUpBar.instance.ActivePowerUp.PowerUp != LevelPowerUps.Lightning && LevelPowerUpBar.instance.TokensAfetados.Contains(this));
				NotValid.gameObject.SetActive(Board.board.TokenMouseOver == this && !LevelPowerUpBar.instance.TokensAfetados.Contains(this));
			}
		}

		// The selection effect stays on while this piece is one of the board's two touched tokens.
		_TokenSelecionadoEffect.Active = AnexadoEm != null && (Board.board.TokenTouch1 == this || Board.board.TokenTouch2 == this);
        // Applies the negative of the board's Euler angles, with Rotation added to z, to the piece
        // so it counter-rotates against the board.
        _transform.localEulerAngles = -new Vector3(Board.board.cachedTrasnform.localEulerAngles.x, Board.board.cachedTrasnform.localEulerAngles.y, Board.board.cachedTrasnform.localEulerAngles.z + Rotation);
		VerificaCoisasChegaramNoFinalDaTela();
    }

	/// <summary>
	/// A key that reaches the bottom leaves the board: a KeyFound sprite grows for 1 s, then flies
	/// to its lock, the Lock slot matching its number (anything not Key1–3 uses Lock4), while
	/// spinning −765° over 2 s. A final 1 s approach starts at 3.1 s and shows the lock mask;
	/// afterwards the key fades, the mask fades half a second later, and the lock's cell unlocks.
	/// The piece itself is despawned at once, and trophy 18 goes up.
	/// </summary>
	private void VerificaCoisasChegaramNoFinalDaTela()
	{
		//Key
		if (Info.isKey() && ChegouNoFinalDaTela() && EmMovimento == 0 && !FazendoSwapCom && AnexadoEm.PortalIN <= 0)
		{
			Desanexa();
			MasterAudio.PlaySound("levelitem_found");
			var KeyFound = PoolManager.Pools["BoardItems"].Spawn("KeyFound", transform.position, Quaternion.identity);
			KeyFound.GetComponent<SpriteRenderer>().sprite = Board.board.getTokenSprite("key");
			KeyFound.GetComponent<SpriteRenderer>().color = Color.white;
			// ChegouNoFinalDaTela already returns false when there is no cell, so AnexadoEm is
			// attached whenever this runs.
			var Destino = Info.TipoToken == TipoToken.Key1 ? Board.board.Lock1 : (Info.TipoToken == TipoToken.Key2 ? Board.board.Lock2 : (Info.TipoToken == TipoToken.Key3 ? Board.board.Lock3 : Board.board.Lock4));
			KeyFound.transform.DOScale(Vector3.one * 1.2f, 1).SetEase(Ease.InOutBack);
			KeyFound.transform.DOMove(GameUtils.Translate(Destino.transform.position, 90, 0, -100), 2f).SetDelay(1f).SetEase(Ease.InOutSine);
			KeyFound.transform.DOScale(Vector3.one, 2f).SetEase(Ease.InOutBack).SetDelay(1f).SetEase(Ease.InBack);
			KeyFound.transform.DOLocalRotate(new Vector3(0, 0, -765), 2, RotateMode.FastBeyond360).SetDelay(1f).SetEase(Ease.InOutCirc);
			KeyFound.transform.DOMove(GameUtils.Translate(Destino.transform.position, 21, 3, -1), 1f).SetDelay(2.9f + 0.2f + 0f).SetEase(Ease.InOutSine).OnStart(()=>
			{
				Destino.LockMask.gameObject.SetActive(true);
			}).OnComplete(() => 
			{
				MasterAudio.PlaySound("sfx_unlock");
				KeyFound.GetComponent<SpriteRenderer>().DOFade(0f, 0.5f);
				Destino.LockMask.DOFade(0f, 0.5f).SetDelay(0.5f).OnComplete(()=>
				{
					Destino.AnexadoEm.UnlockLock();
				});
			});
			Despawn();
			Main.main.player.SaveData.GetTrophySave(18).Value++;
		}

		//LevelItem
		if (Info.TipoToken == TipoToken.LevelItem && ChegouNoFinalDaTela() && EmMovimento == 0 && !FazendoSwapCom && AnexadoEm && AnexadoEm.PortalIN <= 0)
			LevelItemChegouNoFinalDaTela();
	}

	/// <summary>
	/// Detaches the item, then plays the flight once for every LevelItem objective whose item name
	/// equals the sprite name. The piece is despawned only in the flight's completion callback,
	/// which also awards 5000 points and, for power-up sprites, unlocks the power-up and adds one
	/// to its count.
	/// </summary>
	public void LevelItemChegouNoFinalDaTela()
	{
		Desanexa();

		for (int i = 0; i < LevelObjectives.instance.Objectives.Count; i++)
		{
			LevelObjective objetive = LevelObjectives.instance.Objectives[i];
			if (objetive.ObjectiveType == ObjectiveType.LevelItem && objetive.ObjectiveItem.Item == ItemSprite.sprite.name)
			{
				// While this stays negative, the resets to 0 in the AnexadoEm setter and in
				// Update do not apply, because both only act on positive values.
				Board.board.LastMovementTickCount = -5f;
				MasterAudio.PlaySound("levelitem_found");
				var LevelItemFound = PoolManager.Pools["BoardItems"].Spawn("LevelItemFound", transform.position, Quaternion.identity);
				ItemSprite.enabled = false;
				ItemSprite.transform.localScale = new Vector3(0, 0, 1);
				LevelItemFound.GetComponent<SpriteRenderer>().sprite = ItemSprite.sprite;

				if (ItemSprite.sprite.name == "chest_closed")
				{
					LevelItemFound.GetComponent<SpriteRenderer>().sprite = Board.board.getTokenSprite("chest_opened");

					MasterAudio.PlaySound("sfx_chest_open");
					// A chest gives 500 coins, or 50 when the level is being replayed.
					CoinBonus.Spawn(500/(Board.board.IsReplayingLevel() ? 10 : 1), Board.board.BoardToInterfacePos(transform.position));
					MasterAudio.PlaySound("sfx_gold");

					Main.main.player.SaveData.GetTrophySave(9).Value++;
				}
				LevelPowerUp PowerUp = null;
				switch (ItemSprite.sprite.name)
				{
					case "powerup_hammer":
						PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Sword);
						break;
					case "powerup_lighning":
						PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Lightning);
						break;
					case "powerup_wand":
						PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Club);
						break;
					case "powerup_whirlwind":
						PowerUp = LevelPowerUpBar.instance.GetPowerUp(LevelPowerUps.Whirlwind);
						break;
				}

				// One random factor from 1 to 1.5 stretches every stage of the flight; with 1.2
				// the bounce takes 1.2 s, the scatter 1.08 s, the move to the objective starts at
				// 1.2 s and lasts 1.2 s, and the shrink starts at 1.8 s and lasts 0.6 s.
				var boostAnimation = Random.Range(1f, 1.5f);

				LevelItemFound.transform.localScale = Vector3.one;
				LevelItemFound.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 1f * boostAnimation).SetEase(Ease.OutBounce);
				LevelItemFound.transform.position = new Vector3(LevelItemFound.transform.position.x, LevelItemFound.transform.position.y, objetive.transform.position.z);
				LevelItemFound.transform.DOLocalMove(new Vector3(Random.Range(-300, 300), Random.Range(0, 150), 0), 0.9f * boostAnimation).SetRelative().SetEase(Ease.InOutSine);
				LevelItemFound.transform.DOMove(objetive.transform.position, 1f * boostAnimation).SetEase(Ease.InOutSine).SetDelay(1f * boostAnimation);
				LevelItemFound.transform.DOScale(new Vector3(0, 0, 1f), 0.5f * boostAnimation).SetDelay(1.5f * boostAnimation).SetEase(Ease.InBack).OnComplete(() =>
				{
					ScoreEffect.Spawn(5000f, GameUtils.Translate(objetive.transform.position, 0, -150, 0), 1f, false);
					PoolManager.Pools["BoardItems"].Despawn(LevelItemFound);
					if (PowerUp != null)
					{
						PowerUp.PowerUpSave.Unlocked = true;
						PowerUp.PowerUpSave.Qtde++;
						PowerUp.gameObject.SetActive(true);
					}
					Despawn();
				});
			}
		}
	}

    /// <summary>
    /// Keys and level items are the piece types allowed to skip empty rows.
    /// </summary>
    internal bool PodePularLinhasEmBranco()
    {
        return Info.TipoToken == TipoToken.LevelItem || Info.isKey();
    }

    /// <summary>
    /// True when every visible, unlocked cell with a larger Linha in the same column holds a lock.
    /// A piece in the last row has no such cells and counts as
    /// arrived; a piece with no cell never does.
    /// </summary>
    private bool ChegouNoFinalDaTela()
	{
		if (!AnexadoEm)
			return false;
			
		bool __FinalDaTela = true;
		for (int i = AnexadoEm.Linha + 1; i <= Board.board.Info.TotalLinhas - 1; i++)
		{
			if (!Board.board.Tabs[AnexadoEm.Coluna, i].IsInvisibleOrLocked())
			{
				if (!Board.board.Tabs[AnexadoEm.Coluna, i].Token || Board.board.Tabs[AnexadoEm.Coluna, i].Token.Info.TipoToken < TipoToken.Lock1 || Board.board.Tabs[AnexadoEm.Coluna, i].Token.Info.TipoToken > TipoToken.Lock4)
					__FinalDaTela = false;
			}

		}

		return __FinalDaTela;
	}

	/// <summary>
	/// Cached once in Awake and used for the per-frame position work in Update.
	/// </summary>
	Transform _transform;
	public string tokenname;
	bool JaQuebrouCoisasEmbaixo = false;
	/// <summary>
	/// Seconds of movement: it grows while EmMovimento is above zero and shrinks back to 0
	/// afterwards; the landing bounce needs more than 0.05 so a piece nudged only briefly does not
	/// bounce.
	/// </summary>
	float MovimentoTime = 0;
	/// <summary>
	/// Extra z rotation added to the counter-rotation in FixedUpdate; set through TweenRotation.
	/// </summary>
	float Rotation;
	/// <summary>
	/// Read by OnDespawned to choose what to spawn in the freed cell: a power-up name, "Imp", any
	/// other sprite name, or nothing when empty.
	/// </summary>
	public string SpawnAoMorrer;
	/// <summary>
	/// Seconds since the piece last moved; set to −1 during a swap. FazCombinacao uses the smallest
	/// value to choose where a merged power-up appears.
	/// </summary>
	public float TempoParado;
    public bool JaChecouLaterais = false;
    bool Combinando;
	bool Quicando;
    /// <summary>
    /// Set by nothing in this class.
    /// </summary>
    public Tweener QuicandoTickCount;

	void Update()
	{
        JaChecouLaterais = false;

		if (AnexadoEm != null)
		{
			// The piece copies the cell sprite's alpha times Alpha to all its renderers. A
			// hovered, focusable piece grows by 0.5 per second up to 1.1, and otherwise shrinks
			// back to 1 unless a bounce is playing.
			tokenSprite.color = new Color(tokenSprite.color.r, tokenSprite.color.g, tokenSprite.color.b, AnexadoEm.TabSprite.color.a * Alpha);
			Obstacle.color = tokenSprite.color;
			ItemSprite.color = tokenSprite.color;
			StoneLava.color = tokenSprite.color;
			//Cresce ao passar o mouse por cima
			if (!Morrendo && !Blocked && !Aparecendo && !AnimandoTween && cashedTransform.parent)
				if (Board.board.TokenMouseOver == this && PodeFocar() && !LevelPowerUpBar.instance.ActivePowerUp)
				{
					cashedTransform.localScale += Vector3.one * Time.deltaTime/2;
					if (cashedTransform.localScale.x > 1.1f)
						cashedTransform.localScale = Vector3.one * 1.1f;
				}
				else if (!Quicando && cashedTransform.localScale != Vector3.one)
				{
					cashedTransform.localScale -= Vector3.one * Time.deltaTime/2;
					if (cashedTransform.localScale.x < 1f)
						cashedTransform.localScale = Vector3.one;
				}
		}
		// These timers run even when the board is not playing; everything after the return does
		// not.
		TempoParado += Time.deltaTime;
		if (EmMovimento > 0)
			MovimentoTime += Time.deltaTime;
		else if (MovimentoTime > 0)
			MovimentoTime -= Time.deltaTime;
		else
			MovimentoTime = 0;
		if (!Board.board.isPlaying())
			return;
		// Four frames after landing, a piece that moved long enough does a short vertical squash:
		// scale y to 1.15 and back over two 0.1 s yoyo loops.
		if (NeedCheckPrecisaQuicar > 0){
			NeedCheckPrecisaQuicar--;
			if (NeedCheckPrecisaQuicar == 0 && MovimentoTime > 0.05f)
				transform.DOScale(new Vector3(1, 1.15f, 1f), 0.1f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnStart(()=>
				{
					Quicando = true;
				}).OnComplete(()=>
				{
					Quicando = false;
				});
		}
		if (EmMovimento > 0)
			EmMovimento--;
		// Fade-out speed is FadeOutSpeed × FadeOutMultiplier per second, so a multiplier of 2
		// halves the fade time; at zero the piece is exterminated.
		if (Morrendo)
		{
			Alpha -= Time.deltaTime * Board.board.Configuration.FadeOutSpeed * FadeOutMultiplier;
			if (Alpha <= 0)
				Extermina();
		}
		// When the fade-in completes, the board re-checks falls because this piece can now move.
		if (Aparecendo)
		{
			Alpha += Time.deltaTime * Board.board.AparecendoSpeed;
			if (Alpha > 1)
			{
				Alpha = 1;
				Aparecendo = false;
				Board.board.VerificaQuedas();
			}
		}
		// Sliding toward the cell happens only while no blocking, shuffle, tween or swap owns the
		// transform. Downward moves go at QuedaSpeed and snap exactly onto the cell with a sound.
		// A piece below its cell rises at 300 units per second and is capped 30 units above the
		// cell, then comes back down through the falling branch on later frames.
		if (_anexadoem != null && !Blocked && !FazendoShuffleCom && !AnimandoTween && !FazendoSwapCom)
		{
			if (_transform.position.y != AnexadoEm.CachedTransform.position.y || _transform.position.x != AnexadoEm.CachedTransform.position.x)
			{
				if (_transform.position.y != AnexadoEm.CachedTransform.position.y)
				{
					if (_transform.position.y > AnexadoEm.CachedTransform.position.y)
					{
						_transform.Translate(0, -Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0);
						Board.board.ParadoTickCount = 0;
						if (_transform.position.y < AnexadoEm.CachedTransform.position.y)
						{
							_transform.position = new Vector3(_transform.position.x, AnexadoEm.CachedTransform.position.y, _transform.position.z);
							if (Caindo)
								NeedCheckPrecisaQuicar = 4;
							Caindo = false;
							if (PresoPattern == TabObstacle.Ice)
								MasterAudio.PlaySound("sfx_ice_move");
							else if (Info.isEarth())
								MasterAudio.PlaySound("sfx_earth_move");
							else
								MasterAudio.PlaySound("sfx_token_move");
						}
					}
					else
					{
						_transform.Translate(0, Time.deltaTime * 300, 0);
						Board.board.ParadoTickCount = 0;
						if (_transform.position.y > AnexadoEm.CachedTransform.position.y + 30f)
						{
							_transform.position = new Vector3(_transform.position.x, AnexadoEm.CachedTransform.position.y + 30, _transform.position.z);
						}
					}
					if (!Blocked && !Combinando)
						TempoParado = 0f;
					EmMovimento = 1;
				}
			}
			// Horizontal moves use QuedaSpeed in both directions and snap onto the cell's x, which
			// lets NaPosicaoAnexado compare positions exactly.
			if (_transform.position.x != AnexadoEm.CachedTransform.position.x)
			{
				if (_transform.position.x < AnexadoEm.CachedTransform.position.x)
				{
					_transform.Translate(Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0, 0);
					Board.board.ParadoTickCount = 0;
					if (_transform.position.x > AnexadoEm.CachedTransform.position.x)
					{
						_transform.position = new Vector3(AnexadoEm.CachedTransform.position.x, _transform.position.y, _transform.position.z);
					}
				}
				else
				{
					_transform.Translate(-Time.deltaTime * Board.board.Configuration.QuedaSpeed, 0, 0);
					Board.board.ParadoTickCount = 0;
					if (_transform.position.x < AnexadoEm.CachedTransform.position.x)
					{
						_transform.position = new Vector3(AnexadoEm.CachedTransform.position.x, _transform.position.y, _transform.position.z);
					}
				}
				EmMovimento = 1;
				if (Board.board.LastMovementTickCount > 0f)
					Board.board.LastMovementTickCount = 0f;
				if (!Blocked && !Combinando)
					TempoParado = 0f;
			}
		}

	}
	#region Extermina
	/// <summary>
	/// Blocks the piece and restarts the hint timer. A plain token on a cell also clears a gold
	/// tile or grass under it and credits colour objectives. Unless told otherwise, the four side
	/// cells are asked to break, at most once per frame thanks to JaChecouLaterais, which Update
	/// clears.
	/// </summary>
	public void BeforeDespawn(bool CriaPowerUp = true, bool QuebraLaterais = true)
	{
		SetBlocked("BeforeDespawn");
		Board.board.HintTickCount = 0f;
        if (Info.TipoToken == TipoToken.Token && AnexadoEm)
		{
			if (AnexadoEm.GoldTile > 0 || AnexadoEm.Grass)
				AnexadoEm.KillSpecialTokenIfPossible();
			CheckObjectiveParticle();
			JaQuebrouCoisasEmbaixo = true;
		}
		if (Info.TipoToken == TipoToken.Token & QuebraLaterais && !JaChecouLaterais)
			QuebraAnexadoLaterais();
	}

	/// <summary>
	/// Credits every one of the five token objectives whose sprite matches this piece.
	/// </summary>
	private void CheckObjectiveParticle()
	{
		SpawnParticleIfCan(Board.board.Objectives.Token1);
		SpawnParticleIfCan(Board.board.Objectives.Token2);
		SpawnParticleIfCan(Board.board.Objectives.Token3);
		SpawnParticleIfCan(Board.board.Objectives.Token4);
		SpawnParticleIfCan(Board.board.Objectives.Token5);
	}

	/// <summary>
	/// Adds one to the objective only while it exists, is unfinished and uses this piece's sprite.
	/// </summary>
	public void SpawnParticleIfCan(BoardObjective _objective)
	{
		if (_objective.ExistsAndNotCompleted() && Info.TokenSprite == _objective.spriteId)
		{
			_objective.QtdeCompleted++;
		}
	}

	/// <summary>
	/// Goes through the pool only for instances it spawned, clearing AnexadoEm first so
	/// OnDespawned finds the cell in _lastanexadoem. In editor mode a big rock also removes its
	/// eight surrounding pieces.
	/// </summary>
	public void Despawn()
	{
		if (Board.board.EditorMode && PresoPattern == TabObstacle.BigRock)
			RemoveBigRock();
		if (PoolManager.Pools["BoardItems"].IsSpawned(transform))
		{
			AnexadoEm = null;
			PoolManager.Pools["BoardItems"].Despawn(transform);
		}
	}

	/// <summary>
	/// Setting None first hides the rock, then the piece on each of the eight surrounding cells is
	/// despawned.
	/// </summary>
	public void RemoveBigRock()
	{
		PresoPattern = TabObstacle.None;
		if (AnexadoEm)
		{
			if (AnexadoEm && AnexadoEm.TopLeft && AnexadoEm.TopLeft.Token)
				AnexadoEm.TopLeft.Token.Despawn();
			if (AnexadoEm && AnexadoEm.Top && AnexadoEm.Top.Token)
				AnexadoEm.Top.Token.Despawn();
			if (AnexadoEm && AnexadoEm.TopRight && AnexadoEm.TopRight.Token)
				AnexadoEm.TopRight.Token.Despawn();
			if (AnexadoEm && AnexadoEm.Left && AnexadoEm.Left.Token)
				AnexadoEm.Left.Token.Despawn();
			if (AnexadoEm && AnexadoEm.Right && AnexadoEm.Right.Token)
				AnexadoEm.Right.Token.Despawn();
			if (AnexadoEm && AnexadoEm.DownLeft && AnexadoEm.DownLeft.Token)
				AnexadoEm.DownLeft.Token.Despawn();
			if (AnexadoEm && AnexadoEm.Down && AnexadoEm.Down.Token)
				AnexadoEm.Down.Token.Despawn();
			if (AnexadoEm && AnexadoEm.DownRight && AnexadoEm.DownRight.Token)
				AnexadoEm.DownRight.Token.Despawn();
		}
	}
	#endregion
	/// <summary>
	/// Order matters here. Info is configured first, so the later type checks read the new type.
	/// Key and lock slots are claimed. The cell is attached through the setter before the position
	/// is copied 10 units in front of it. TrocaTipo then loads the sprite, Alpha starts at 0 for a
	/// fade-in or 1 for an instant start, and list and counter entries and the power-up intro
	/// follow.
	/// </summary>
	public void Init(BoardTab _startat, bool FadeIn, TipoToken _tipo, Sprite LevelItemSprite = null)
	{
		Info.Configure(_tipo);
		tokenSprite.gameObject.SetActive(true);
		// The object name becomes the type, plus "_" and the sprite name for plain tokens.
		if (tokenSprite.sprite != null)
			name = _tipo + (_tipo == TipoToken.Token ? "_" + tokenSprite.sprite.name : "");
		switch (_tipo)
		{
			case TipoToken.Key1:
				Board.board.Key1 = this;
			break;			
			case TipoToken.Key2:
				Board.board.Key2 = this;
			break;			
			case TipoToken.Key3:
				Board.board.Key3 = this;
			break;			
			case TipoToken.Key4:
				Board.board.Key4 = this;
			break;			
			case TipoToken.Lock1:
				LockGlow.gameObject.SetActive(true);
				Board.board.Lock1 = this;
			break;			
			case TipoToken.Lock2:
				LockGlow.gameObject.SetActive(true);
				Board.board.Lock2 = this;
			break;			
			case TipoToken.Lock3:
				LockGlow.gameObject.SetActive(true);
				Board.board.Lock3 = this;
			break;			
			case TipoToken.Lock4:
				LockGlow.gameObject.SetActive(true);
				Board.board.Lock4 = this;
			break;	
			case TipoToken.StoneLava:
				tokenSprite.gameObject.SetActive(false);
				StoneLava.gameObject.SetActive(true);
			break;
		}
		gameObject.transform.localScale = Vector3.one;
		AnexadoEm = _startat;
		transform.position = new Vector3(AnexadoEm.transform.position.x, AnexadoEm.transform.position.y, AnexadoEm.transform.position.z - 10);
        TrocaTipo(Info.TokenSprite);
        Alpha = 0;
        gameObject.transform.parent = Board.board.transform;
        Aparecendo = true;
        if (!FadeIn)
            Alpha = 1;
        if (_tipo == TipoToken.LevelItem)
        {
            tokenSprite.enabled = false;
            ItemSprite.sprite = LevelItemSprite;
            ConfigureLevelItemSortingOrder();
            ItemSprite.gameObject.SetActive(true);
            Board.board.LevelItemsList.Add(this);
        }
        if (_tipo == TipoToken.Token)
			Board.board.TotalTokensLivres++;
        if (_tipo == TipoToken.Imp)
            Board.board.ImpList.Add(this);
        // Keys and locks draw one step above the default token order of 5.
        if (Info.TipoToken >= TipoToken.Key1 && Info.TipoToken <= TipoToken.Lock4)
            tokenSprite.sortingOrder = 6;
		AnimateEffectIfPowerUp();
		if (Board.board.EditorMode && Info.isKey())
			ShowAndAnimateKey();
    }

	/// <summary>
	/// A fresh power-up grows from zero over 0.5 s with AnimandoTween set, so it cannot be selected
	/// or fall until then. The looping sprite animation starts only if the piece is still active
	/// when the tween ends, which covers a despawn mid-tween.
	/// </summary>
	public void AnimateEffectIfPowerUp()
	{
		if (Info.IsOnboardPowerUp())
		{
			AnimandoTween = true;
			tokenSprite.transform.localScale = new Vector3(0, 0, 1);
			tokenSprite.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
			{
				if (gameObject.activeSelf)
				{
					AnimandoTween = false;
					TokenSpritePowerUpAnimation.enabled = true;
				}
			});
		}
		if (Info.TipoToken == TipoToken.LevelItem) ItemSprite.transform.localEulerAngles = new Vector3(0, 0, -8);
	}

	/// <summary>
	/// True when any of blocking, Info.PodeCair or an obstacle pattern would stop the piece from
	/// falling.
	/// </summary>
	public bool TemAlgumaTravaParaCair()
	{
		return Blocked || !Info.PodeCair || PresoPattern != TabObstacle.None;
	}

	public bool PodeCair()
	{
		//Se pode descer
		if (!Aparecendo && !AnimandoTween && !Morrendo && !Blocked && Info.PodeCair)
		{
			//Se não estiver preso
			if (PresoPattern == TabObstacle.None || PresoPattern == TabObstacle.Ice)
			{
				// Ice lets a piece fall but Chain and BigRock do not; the piece must also be idle,
				// have no match cooldown running, and belong to no shuffle or swap.
				if (BlockedMatchTickCount <= 0f && FazendoShuffleCom == null && FazendoSwapCom == null)
				{
					return true;
				}
			}
		}
		return false;
	}

	
	/// <summary>
	/// Needs an attached cell. Clearing the cell's Token directly and then the field leaves the old
	/// cell in _lastanexadoem for OnDespawned.
	/// </summary>
	public void Desanexa()
	{
		LevelItemParticle.Stop();
		AnexadoEm.Token = null;
		AnexadoEm = null;
	}

	//Faz combinaçao dos tokens, models aparecendo, etc e score efect
	public void FazCombinacao()
	{
		// Collects this piece, its partners and their partners without duplicates, which joins
		// crossing row and column runs into one set. Four or more free pieces with no power-up
		// among them merge into one piece; otherwise each piece dies through KillMatch. Both paths
		// score 30 + 30 × (count − 3) times the bonus multiplier and then raise the multiplier.
		if(HintArrow.instance != null)
			HintArrow.instance.Hide();
		List<Token> tokensAMatar = new List<Token>();
		tokensAMatar.Add(this);
		//Prepara lista para as combinacoes. Pega o Token que ainda não parou na lista achar mais fácil
		var TokenJaParado = this;
		// Over the whole set, the free piece with the smallest TempoParado becomes TokenJaParado.
		// A piece that was just swapped has a near-zero timer, so a match made by a swap usually
		// collapses onto the moved piece.
		for (int i = 0; i < CombinandoCom.Count; i++) //Pega todos os combinados com os combinados
		{
			Token tokenPraMatar = CombinandoCom[i];
			tokenPraMatar.Combinando = true;
			if (tokenPraMatar.TempoParado < TokenJaParado.TempoParado
				&& tokenPraMatar.PresoPattern == TabObstacle.None
				)
				TokenJaParado = tokenPraMatar;
			if (!tokensAMatar.Contains(tokenPraMatar))
				tokensAMatar.Add(tokenPraMatar);
			for (int j = 0; j < tokenPraMatar.CombinandoCom.Count; j++)
			{
				Token __combinadoCom = tokenPraMatar.CombinandoCom[j];
				__combinadoCom.Combinando = true;
				if (__combinadoCom.TempoParado < TokenJaParado.TempoParado
					&& __combinadoCom.PresoPattern == TabObstacle.None
					)
					TokenJaParado = __combinadoCom;
				if (!tokensAMatar.Contains(__combinadoCom))
					tokensAMatar.Add(__combinadoCom);
			}
		}


		Board.board.Statistics.Matchs++;
		CombinandoCom.Clear();//Limpa Lista de CombiandoCom

		//Caso tenha 4 ou mais tokens, sem power-up nem preso: Animaçao de juntar tokens e soltar power-up
		if (tokensAMatar.Count >= 4 && !TemPowerUp(tokensAMatar) && !TemPreso(tokensAMatar))
		{
			// Every piece is blocked without breaking sides, slides to TokenPowerUp after 0.2 s,
			// pulses to 1.2, shrinks to zero and despawns, and then breaks its sides once. Only
			// TokenPowerUp's despawn leaves something behind, through SpawnAoMorrer.
			var TokenPowerUp = TokenJaParado;
			foreach (Token __token in tokensAMatar)
			{
				__token.CombinandoCom.Clear();
				__token.CombinandoComLinha.Clear();
				__token.CombinandoComColuna.Clear();
				__token.BeforeDespawn(false, false);
				__token.transform.DOMove(TokenPowerUp.transform.position, 0.4f).SetDelay(0.2f).SetEase(Ease.OutSine);
				__token.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.3f).SetEase(Ease.InOutBounce);
				__token.transform.DOScale(new Vector3(0, 0, 0), 0.3f).SetDelay(0.3f).SetEase(Ease.InBack).OnComplete(__token.Despawn);
				__token.QuebraAnexadoLaterais();
			}

			for (int i = 0; i < tokensAMatar.Count; i++)
			{
				Token tokenBase = tokensAMatar[i];
				for (int j = 0; j < tokensAMatar.Count; j++)
				{
					Token __token = tokensAMatar[j];
					if (__token.AnexadoEm.Linha != tokenBase.AnexadoEm.Linha && __token.AnexadoEm.Coluna != tokenBase.AnexadoEm.Coluna)
						break;
				}
			}

			

			// The set size picks the power-up: 4 gives Dynamite, 5 gives Bomb, 6 or more gives
			// TNTBarrel.
			if (tokensAMatar.Count == 4)
				TokenPowerUp.SpawnAoMorrer = "PowerUp_Dynamite";
			else if (tokensAMatar.Count == 5)
				TokenPowerUp.SpawnAoMorrer = "PowerUp_Bomb";
			else if (tokensAMatar.Count >= 6)
				TokenPowerUp.SpawnAoMorrer = "PowerUp_TNTBarrel";
			else
				TokenPowerUp.SpawnAoMorrer = tokenSprite.sprite.name;

			Board.board.Statistics.Bomb++;
			MasterAudio.PlaySound("sfx_generate_powerup");
			// Example: a five-piece merge shows 30 + 30 × 2 = 90 points at the merge cell,
			// multiplied by the current bonus.
			ScoreEffect.Spawn((30 + 30 * (tokensAMatar.Count - 3)), TokenPowerUp.AnexadoEm.transform.position, Board.board.Statistics.BonusMultiplier, true);
			Board.board.Statistics.AddBonusMultiplier();
		}
		//Caso nao faz nada e so da despawn no token 
		else
		{
			// Multipliers 1 to 8 each have their own match sound; above that the eighth sound
			// plays at a rising pitch, for example 1 + (10 − 4) × 0.025 = 1.15 at multiplier 10.
			if (Board.board.Statistics.BonusMultiplier <= 8)
				MasterAudio.PlaySound("sfx_token_match" + Board.board.Statistics.BonusMultiplier);
			else
				MasterAudio.PlaySound("sfx_token_match8", 1f, 1f + (Board.board.Statistics.BonusMultiplier - 4) * 0.025f);
			ScoreEffect.Spawn((30 + 30 * (tokensAMatar.Count - 3)), TokenJaParado.AnexadoEm.transform.position, Board.board.Statistics.BonusMultiplier, true);
			Board.board.Statistics.AddBonusMultiplier();

			foreach (Token T in tokensAMatar)
			{
				T.KillMatch();
				T.CombinandoCom.Clear();
				T.CombinandoComLinha.Clear();
				T.CombinandoComColuna.Clear();
			}
		}
	}

	//Passa o comando para as casas do lado dizer se quebram ou n
	private void QuebraAnexadoLaterais(){
		// Marks the sides as done for this frame and asks each existing orthogonal neighbour cell
		// to break whatever it holds, passing this piece's BlockedID.
		JaChecouLaterais = true;

		if (AnexadoEm)
		{
			if (AnexadoEm.Left) AnexadoEm.Left.QuebraSeTiverAlgo(this.BlockedID);
			if (AnexadoEm.Right) AnexadoEm.Right.QuebraSeTiverAlgo(this.BlockedID);
			if (AnexadoEm.Top) AnexadoEm.Top.QuebraSeTiverAlgo(this.BlockedID);
			if (AnexadoEm.Down) AnexadoEm.Down.QuebraSeTiverAlgo(this.BlockedID);
		}
	}

	//Checa se tem powerup
	private bool TemPowerUp(List<Token> tokensAMatar)
	{
		// True when any piece in the set is a dynamite, bomb or TNT barrel.
		foreach (Token T in tokensAMatar)
			if (T.Info.TipoToken >= TipoToken.PowerUp_Dynamite && T.Info.TipoToken <= TipoToken.PowerUp_TNTBarrel)
				return true;
		return false;
	}

	//Checa se tem preso
	private bool TemPreso(List<Token> tokensAMatar)
	{
		// True when any piece in the set has an obstacle pattern.
		foreach (Token T in tokensAMatar)
			if (T.PresoPattern != TabObstacle.None)
				return true;
		return false;
	}

	public void TweenRotation(float Value)
	{
		Rotation = Value;
	}

	private Token TokenAcabouMover(List<Token> tokensAMatar)
	{
		// Returns the piece with the smallest TempoParado; on a tie the later one in the list wins
		// because the test is <=.
		Token tokenSaiu = tokensAMatar[0];
		foreach (Token T in tokensAMatar)
			         if (T.TempoParado <= tokenSaiu.TempoParado) tokenSaiu = T; 
		return tokenSaiu;
	}

	//Comando de desaparecer a peça quando combina, se tá preso tem toda uma animação diferente
	private void KillMatch()
	{
		// A chain or ice pattern takes the hit in place of the piece. An already blocked piece is
		// left alone; otherwise the piece fades and shrinks over 0.4 s, breaks its sides, and then
		// calls Mata, which starts the fade-out and the later Extermina.
		if (CheckPreso())
			return;
		if (Blocked)
			return;
		SetBlocked("KillMatch");
		DOTween.ToAlpha(() => (tokenSprite.color), x => tokenSprite.color = x, 0f, 0.4f);
		QuebraAnexadoLaterais();
		transform.DOScale(new Vector3(0, 0, 1), 0.4f).SetEase(Ease.InBack).OnComplete(() => Mata(1f, false));
		PoolManager.Pools["BoardItems"].Spawn("TokenMatchEffect", AnexadoEm.transform.position, Quaternion.identity).GetComponent<Renderer>().sortingOrder = 100;
	}

	//Checa se tem preso e solta comandos pra desmenbrar o preso
	public bool CheckPreso()
	{
		// Returns true when an obstacle absorbed the hit, so callers must not kill the piece. A
		// chain pulses for 0.6 s and only then breaks and frees the piece. Ice takes two hits: the
		// first turns ice_01 into ice_02, the second frees the piece, so a fully iced piece dies
		// on its third hit.
		if (!AnexadoEm)
			return false;
		if (PresoPattern != TabObstacle.None)
		{
			if (PresoPattern == TabObstacle.Chain)
			{
				Obstacle.transform.DOScale(Vector3.one * 1.1f, 0.6f).SetEase(Ease.InOutBounce).OnComplete(() =>
				{
					PoolManager.Pools["BoardItems"].Spawn("chain_break", transform.position, Quaternion.identity);
					MasterAudio.PlaySound("chain_break");
					PresoPattern = TabObstacle.None;
					ScoreEffect.Spawn(150f, transform.position);
					Board.board.Objectives.Chain.QtdeCompleted++;
					Board.board.TotalTokensLivres++;
				});
				
			}			
			if (PresoPattern == TabObstacle.Ice)
			{
				
				PoolManager.Pools["BoardItems"].Spawn("ice_break", transform.position, Quaternion.identity);
				MasterAudio.PlaySound("sfx_ice_break");
				if (Obstacle.sprite.name == "ice_01")
					Obstacle.sprite = Board.board.getTokenSprite("ice_02");
				else
				{				
					PresoPattern = TabObstacle.None;
					ScoreEffect.Spawn(150f, transform.position);
					Board.board.Objectives.Ice.QtdeCompleted++;
					Board.board.TotalTokensLivres++;
					Main.main.player.SaveData.GetTrophySave(12).Value++;
				}
			}
			JaQuebrouCoisasEmbaixo = true;
			return true;
		}
		return false;
	}
	
	//Faz a factory matar o token
	public bool Mata(float _fadeOutMultiplier = 1f, bool PlaySound = true, bool IgnoreIfMoving = true)
	{
		// Returns true only when the piece actually starts dying. It refuses when an obstacle took
		// the hit (and unblocks the piece), when its cell broke something, when the piece is
		// appearing or is both moving and tweening, or when the piece is a dynamite, bomb or TNT barrel,
		// which explodes instead. A true result sets Morrendo, and Update then fades the piece out
		// and exterminates it.
		FadeOutMultiplier = _fadeOutMultiplier;
		if (CheckPreso())
		{
			Blocked = false;
			return false;
		}
		if (AnexadoEm && AnexadoEm.QuebraSeTiverAlgo())
			return false;

		// Plain tokens show a 30-point popup the first time they are killed with sound enabled.
		if (PlaySound && !Morrendo && Info.TipoToken == TipoToken.Token)
		{
			ScoreEffect.Spawn(30f, transform.position);
		}
		if (Aparecendo || (EmMovimento > 0 && AnimandoTween) & IgnoreIfMoving)
			return false;
		if (Info.TipoToken >= TipoToken.PowerUp_Dynamite && Info.TipoToken <= TipoToken.PowerUp_TNTBarrel)
		{
			ExplodePowerUp();
			return false;
		}
		Morrendo = true;
		SetBlocked("Mata");
		// Lava stone plays its own break sound, spawns a particle that is despawned after 5 s,
		// adds 300 points and raises trophy 13.
		if (Info.TipoToken == TipoToken.StoneLava)
		{
			MasterAudio.PlaySound("sfx_lavastone_break");
			Transform Particula = PoolManager.Pools["BoardItems"].Spawn("lavaparticle", transform.position, Quaternion.identity);
			PoolManager.Pools["BoardItems"].Despawn(Particula, 5f);

			Main.main.player.SaveData.GetTrophySave(13).Value++;
			ScoreEffect.Spawn(300f, transform.position);
		}
		return true;
	}

	//Usado pelo factory para trocar o tipo interno do token
	public void TrocaTipo(string _tokenname = "")
	{
		// An empty name draws a random sprite name from the level's AvailableTokens.
		tokenname = (_tokenname == "") ? Board.board.Info.AvailableTokens[Random.Range(0, Board.board.Info.AvailableTokens.Count)] : _tokenname;
		Info.TokenSprite = tokenname;
		// Big rock pieces draw through the Rock renderer, one unit further forward when the
		// piece is part of a big rock.
		if (Info.TipoToken >= TipoToken.Bigrock_01 && Info.TipoToken <= TipoToken.Bigrock_08)
		{
			Rock.gameObject.SetActive(true);
			Rock.sprite = Board.board.getTokenSprite(tokenname);
			tokenSprite.enabled = false;
			Rock.transform.localPosition = (PresoPattern == TabObstacle.BigRock ? new Vector3(0, 0, -6f) : new Vector3(0, 0, -5));
		}
		else
		{
			Rock.gameObject.SetActive(false);
			tokenSprite.sprite = Board.board.getTokenSprite(tokenname);
			// Keys keep the token sprite loaded but hidden.
			tokenSprite.enabled = Info.TipoToken < TipoToken.Key1 || Info.TipoToken > TipoToken.Key4;
		}
		if (Info.TipoToken == TipoToken.Token)
		{
			// "token3" becomes TokenID 3. A name with no number after "token" removed leaves
			// TokenID unchanged, because the value is written only when TryParse succeeds.
			int _tokenID = -1;
			if (int.TryParse(tokenname.Replace("token", ""), out _tokenID))
				TokenID = _tokenID;
		}
		else
			TokenID = -1;
	}

	//Faz com que o token mova-se pra ponto exato do tabuleiro
	public void MovePara(int coluna, int linha)
	{
		// Places the piece on the cell at once, with no slide.
		AnexadoEm = Board.board.Tabs[coluna, linha];
		Board.board.Tabs[coluna, linha].Token = this;
		transform.position = new Vector3(AnexadoEm.transform.position.x, AnexadoEm.transform.position.y, AnexadoEm.transform.position.z);
	}
	/// <summary>
	/// Attaches to the cell but leaves the position alone, so Update slides the piece there; Caindo
	/// makes the landing bounce, and any bounce already queued is cancelled.
	/// </summary>
	public void Derruba(int Col, int Row)
	{
		AnexadoEm = Board.board.Tabs[Col, Row];
		Board.board.Tabs[Col, Row].Token = this;
		NeedCheckPrecisaQuicar = 0;
		Board.board.CheckNoMoreMoves = 0f;
		Caindo = true;
	}

	//Comando que faz todo o movimento de embaralar do token com o outro
	public void FazShuffleCom(Token token2)
	{
		// Both pieces draw above the board during the flight (token 1000, obstacle 1001) and
		// become each other's partner, which halts their Update slide. Each scales to 1.5 and back
		// and follows a Catmull-Rom path through four random points at z −500 to the other's
		// position over 2 s. Only this piece's path calls EndShuffle; with token2 equal to this,
		// the second set of tweens is skipped.
		if (!AnexadoEm || !token2.AnexadoEm)
			return;
                        
		tokenSprite.sortingOrder = 1000;
		token2.tokenSprite.sortingOrder = 1000;
		Obstacle.sortingOrder = 1001;
		token2.Obstacle.sortingOrder = 1001;
                        
		FazendoShuffleCom = token2;
		token2.FazendoShuffleCom = this; 
		float delay = 1 + AnexadoEm.Coluna/25;
		transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1f).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetDelay(delay);
		if (token2 != this)
			token2.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 1).SetEase(Ease.InOutSine).SetLoops(2, LoopType.Yoyo).SetDelay(delay);
		transform.DOPath(new Vector3[]{transform.position, new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), token2.transform.position}, 2f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine).OnComplete(EndShuffle).SetDelay(delay);
		if (token2 != this)
			token2.transform.DOPath(new Vector3[]{token2.transform.position, new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), new Vector3(Random.Range(-100, 100), Random.Range(-100, 100), -500), transform.position}, 2f, PathType.CatmullRom, PathMode.Full3D, 10).SetEase(Ease.InSine).SetDelay(delay);
	}

	//Final do Fazshufflecom, volta para o sortorder normal e troca os tokens de lugar
	private void EndShuffle()
	{
		// Swaps the cells first, then returns both pieces to the normal sorting orders (token 5,
		// obstacle 10) and clears the partner links on both.
		TrocaPosicaoCom(FazendoShuffleCom);
		tokenSprite.sortingOrder = 5;
		FazendoShuffleCom.tokenSprite.sortingOrder = 5;
		Obstacle.sortingOrder = 10;
		FazendoShuffleCom.Obstacle.sortingOrder = 10;
		FazendoShuffleCom.FazendoShuffleCom = null;
		FazendoShuffleCom = null;
	}

	//Comando para trocar a posicao AnexadoEm e caso para no outro
	public void TrocaPosicaoCom(Token _token)
	{
		// Detaches both pieces first. Each then takes the other's old cell if that cell is empty,
		// and is exterminated if something else has claimed it meanwhile.
		var _AnexadoEm = AnexadoEm;
		var _Tokenanexadoem = _token.AnexadoEm;
                        
		Desanexa();
		FazendoShuffleCom.Desanexa();

		if (_Tokenanexadoem.Token == null)
			this.AnexadoEm = _Tokenanexadoem; 
		else
			Extermina(); 

		if (_AnexadoEm.Token == null)
			_token.AnexadoEm = _AnexadoEm;
		else
			_token.Extermina();
	}

	//Checa se combina com o tokens
	public bool CombinaCom(params Token[] boardTokens)
	{ 
		//Caso algum token seja null, nao token da combinacao
		foreach (Token __currenttoken in boardTokens)
		{ 
		// Every entry must be a non-null plain token with this piece's TokenID; an empty array
		// returns true.
		if (!__currenttoken || 
			__currenttoken.Info.TipoToken != TipoToken.Token ||
			__currenttoken.TokenID != this.TokenID)
				return false;
		}
		return true;
	}

	//Faz o token tremer
	public void Treme(float _speed = 1)
	{
		// Shakes for 1/_speed seconds, repeated 3 × _speed times after truncation to an int, so a
		// speed of 2 gives 0.5 s shakes looped 6 times.
		transform.DOShakeRotation(1f / _speed, new Vector3(0, 0, 15), 10, 90, true).SetLoops((int)(3 * _speed), LoopType.Yoyo);
	}

	public bool NaPosicaoAnexado()
	{
		// Exact float equality works because Update snaps the position onto the cell's coordinates
		// when a slide ends.
		return _transform.position.x == AnexadoEm.CachedTransform.position.x && _transform.position.y == AnexadoEm.CachedTransform.position.y;
	}


	/// <summary>
	/// Rebuilds the match lists from the current cell. CombinandoComColuna collects neighbours
	/// along the row (varying Coluna) and CombinandoComLinha those along the column. Each direction
	/// stops at the first cell that is empty, cannot combine or has another TokenID.
	/// </summary>
	public void CheckCombinandoCom()
	{
		CombinandoCom.Clear();
		CombinandoComColuna.Clear();
		CombinandoComLinha.Clear();
		if (!AnexadoEm)
			return;
		BoardTab _Checking;
		//Checa em Linha, olhar nas coluna ao redor
		for (int i = AnexadoEm.Coluna - 1; i > 0; i--)
		{
			_Checking = Board.board.Tabs[i, AnexadoEm.Linha];
			if (!_Checking.TemAlgo() || !_Checking.Token.PodeCombinar()
				|| _Checking.Token.TokenID != TokenID)
				break;
			CombinandoComColuna.Add(_Checking.Token);
			if (_Checking.Token.Aparecendo) _Checking.Token.Aparecendo = false;
		}
		for (int i = AnexadoEm.Coluna + 1; i < Board.board.Info.TotalColunas - 1; i++)
		{
			_Checking = Board.board.Tabs[i, AnexadoEm.Linha];
			if (!_Checking.TemAlgo() || !_Checking.Token.PodeCombinar() || _Checking.Token.TokenID != TokenID)
				break;
			CombinandoComColuna.Add(_Checking.Token);
			if (_Checking.Token.Aparecendo)
				_Checking.Token.Aparecendo = false;
		}
		// A run is kept only with at least two other pieces, a line of three. For example, two
		// matching pieces to the left and one to the right give 3 and are kept, while a single
		// neighbour is dropped.
		if (CombinandoComColuna.Count < 2)
			CombinandoComColuna.Clear();
		//Checa em Coluna, olhanda nas linha ao redor
		for (int j = AnexadoEm.Linha - 1; j > 0; j--)
		{
			_Checking = Board.board.Tabs[AnexadoEm.Coluna, j];
			if (!_Checking.TemAlgo() || !_Checking.Token.PodeCombinar() || _Checking.Token.TokenID != TokenID)
				break;
			CombinandoComLinha.Add(_Checking.Token);
			if (_Checking.Token.Aparecendo) _Checking.Token.Aparecendo = false;
		}
		for (int j = AnexadoEm.Linha + 1; j < Board.board.Info.TotalLinhas - 1; j++)
		{
			_Checking = Board.board.Tabs[AnexadoEm.Coluna, j];
			if (!_Checking.TemAlgo() || !_Checking.Token.PodeCombinar() || _Checking.Token.TokenID != TokenID)
				break;
			CombinandoComLinha.Add(_Checking.Token);
			if (_Checking.Token.Aparecendo)
				_Checking.Token.Aparecendo = false;
		}
		if (CombinandoComLinha.Count < 2)
			CombinandoComLinha.Clear();
		//Faz lista total de tokens com essa cor
		CombinandoCom.AddRange(CombinandoComColuna);
		// The two kept runs are combined into CombinandoCom.
		CombinandoCom.AddRange(CombinandoComLinha);
	}

    public void Extermina(bool GeraScore = false)
	{
		// Unity's overloaded null check catches a destroyed object, whose fields must not be
		// touched.
		if (this == null) return;
		if (GeraScore)
			ScoreEffect.Spawn(30f, transform.position);
		BeforeDespawn();
		Despawn();
	}
	#region Imp
	//Faz checa se pode crescer um imp ao lado
	public bool CheckGrowImp()
	{
		// False while dying or tweening; otherwise true when the board allows an Imp on any of the
		// eight surrounding cells.
		if (Morrendo)
			return false;
		if (DOTween.IsTweening(transform))
            return false;
        if (Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna, AnexadoEm.Linha - 1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna, AnexadoEm.Linha + 1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna - 1, AnexadoEm.Linha)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna + 1, AnexadoEm.Linha)

			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna - 1, AnexadoEm.Linha - 1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna - 1, AnexadoEm.Linha + 1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna + 1, AnexadoEm.Linha - 1)
			|| Board.board.BoardTokenInColunaLinhaGrowImp(AnexadoEm.Coluna + 1, AnexadoEm.Linha + 1)
		)
			return true;
		return false;
	}

	//Faz um token virar imp
	public bool GrowImp()
	{
		// Only a focusable plain token on a visible, unlocked cell turns into an Imp, by
		// despawning with SpawnAoMorrer set so OnDespawned spawns the Imp in its place.
		if (AnexadoEm.IsInvisibleOrLocked())
			return false;
		if (this == null)
			return false;
		if (Info.TipoToken == TipoToken.Token && PodeFocar())
		{
			SpawnAoMorrer = "Imp";
			Despawn();
			return true;
		}
		return false;
	}

	//Queima o token
	public void Burn()
	{
		// Setting Morrendo alone is enough: Update fades the piece out and then exterminates it.
		Morrendo = true;
	}
	#endregion
	public void KillMetal()
	{
		// Stops the cell from checking for breaks for at least 0.6 s, the length of the two 0.3 s
		// scale tweens below.
		if (AnexadoEm.NaoPodeChecarQuebraAgora < 0.6f)
			AnexadoEm.NaoPodeChecarQuebraAgora = 0.6f;

		tokenSprite.transform.DOScale(Vector3.one*1.2f, 0.3f).SetEase(Ease.OutBounce).OnComplete(() =>
		{
			MasterAudio.PlaySound("sfx_metal_break");
			tokenSprite.transform.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack);
			// Metal takes three hits starting from metal_01: the first shows metal_02, the second
			// metal_03, and the third, which matches no case, gives 250 points, raises trophy 16
			// and destroys the tile.
			switch (tokenSprite.sprite.name)
			{
				case "metal_01":
					tokenSprite.sprite = Board.board.getTokenSprite("metal_02");
					break;
				case "metal_02":
					tokenSprite.sprite = Board.board.getTokenSprite("metal_03");
					break;
				default:
					ScoreEffect.Spawn(250f, transform.position);
					Main.main.player.SaveData.GetTrophySave(16).Value++;
					KillMetalTile();
					break;				
			}
		});	

	}

	/// <summary>
	/// Plays the gold effect and metal sound, credits the metal objective, and despawns the piece.
	/// </summary>
	public void KillMetalTile()
	{
		PoolManager.Pools["BoardItems"].Spawn("GoldTokenFound", transform.position, Quaternion.identity).GetComponent<GoldTokenFound>().Animate(true);
		MasterAudio.PlaySound("sfx_metal");
		Board.board.Objectives.Metal.QtdeCompleted++;
		Despawn();
	}

	/// <summary>
	/// True for the obstacle-like types, for chained or iced pieces, and for big rock pieces.
	/// </summary>
	public bool AfetadoPeloClub()
	{
		return Info.TipoToken == TipoToken.Rock 
			|| Info.TipoToken == TipoToken.Box
			|| Info.TipoToken == TipoToken.StoneLava 
			|| Info.TipoToken == TipoToken.Metal 
			|| Info.TipoToken == TipoToken.Earth 
			|| Info.TipoToken == TipoToken.EarthGoldNugget 
			|| Info.TipoToken == TipoToken.EarthBomb 
			|| Info.TipoToken == TipoToken.EarthDynamite 
			|| Info.TipoToken == TipoToken.EarthTNTBarrel 
			|| PresoPattern == TabObstacle.Chain
			|| PresoPattern == TabObstacle.Ice 
			|| (Info.TipoToken >= TipoToken.Bigrock_01 && Info.TipoToken <= TipoToken.Bigrock_08);
	}

	/// <summary>
	/// Stores the given cell in _lastanexadoem and keeps anything from falling into it for 1 s
	/// plus Delay. After a 0.3 s sprite fade the piece is marked dying and unblocked, and that cell
	/// then clears its special tile and breaks its contents.
	/// </summary>
	public void ScaleUpAndDownAndThenDie(float Delay, BoardTab AnexadoEm)
	{
		_lastanexadoem = AnexadoEm;
		_lastanexadoem.FallBlockedTickCount = 1f + Delay;
		DOTweenModuleSprite.DOFade(tokenSprite, 0f, 0.3f).OnComplete(()=>
		{
			Morrendo = true;
			Blocked = false;
			AnexadoEm.KillSpecialTokenIfPossible();
			AnexadoEm.QuebraSeTiverAlgo();
		});
	}

	/// <summary>
	/// Works like CheckCombinandoCom but for a cell the piece is not on yet, using the cell's
	/// CheckTokenHint as the match test and writing only the hint lists. It returns how many
	/// neighbours would join; for example, two on one side along the row and none along the column
	/// give 2. With no cell, or no run of two or more, it returns 0.
	/// </summary>
	public int CheckCombinandoComSeEstiverNessaPosicao(BoardTab _boardTab)
	{
		CombinandoComHintColuna.Clear();
		CombinandoComHintLinha.Clear();
		if (!_boardTab)
			return 0;
		BoardTab _Checking;
		//Checa em Linha, olhar nas coluna ao redor
		for (int i = _boardTab.Coluna - 1; i > 0; i--)
		{
			_Checking = Board.board.Tabs[i, _boardTab.Linha];
			if (!_Checking.CheckTokenHint(this))
				break;
			CombinandoComHintColuna.Add(_Checking.Token);
		}
		for (int i = _boardTab.Coluna + 1; i < Board.board.Info.TotalColunas - 1; i++)
		{
			_Checking = Board.board.Tabs[i, _boardTab.Linha];
			if (!_Checking.CheckTokenHint(this))
				break;
			CombinandoComHintColuna.Add(_Checking.Token);
		}
		if (CombinandoComHintColuna.Count < 2)
			CombinandoComHintColuna.Clear();
		//Checa em Coluna, olhanda nas linha ao redor
		for (int j = _boardTab.Linha - 1; j > 0; j--)
		{
			_Checking = Board.board.Tabs[_boardTab.Coluna, j];
			if (!_Checking.CheckTokenHint(this))
				break;
			CombinandoComHintLinha.Add(_Checking.Token);
		}
		for (int j = _boardTab.Linha + 1; j < Board.board.Info.TotalLinhas - 1; j++)
		{
			_Checking = Board.board.Tabs[_boardTab.Coluna, j];
			if (!_Checking.CheckTokenHint(this))
				break;
			CombinandoComHintLinha.Add(_Checking.Token);
		}
		if (CombinandoComHintLinha.Count < 2)
			CombinandoComHintLinha.Clear();
		return CombinandoComHintLinha.Count + CombinandoComHintColuna.Count;
	}

	/// <summary>
	/// Awards 100 points, lifts the sprite to order 200 so it draws on top while it bulges, then
	/// plays the break effect at _pos and despawns the piece.
	/// </summary>
	public void BoxBreakEffect(Vector3 _pos)
	{
		ScoreEffect.Spawn(100f, transform.position);
		MasterAudio.PlaySound("sfx_wood_squeak");
		tokenSprite.sortingOrder = 200;
		tokenSprite.transform.DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
		{
			MasterAudio.PlaySound("sfx_box_break");
			PoolManager.Pools["BoardItems"].Spawn("box_break", _pos, Quaternion.identity);
			Despawn();
		});	
	}
}
