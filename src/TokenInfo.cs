/*
 * Turns a board tile kind into its setup. Configure stores the kind, picks the sprite name to
 * show, and sets whether the tile can fall and whether it can be selected. The isKey,
 * IsOnboardPowerUp and isEarth queries read the stored kind back by checking enum ranges.
 * Configuring an on-board power-up also raises the level interface's bonus power-up flag.
 */
using System;
using UnityEngine;

[Serializable]
public class TokenInfo
{
	public void Configure(TipoToken _tipo)
	{
		// This flag is reset on every call, so a tile reconfigured from a dirt kind becomes
		// selectable again.
		this.NaoPodeSelecionar = false;
		this.TipoToken = _tipo;
		switch (_tipo)
		{
		case TipoToken.Token:
			this.PodeCair = true;
			// Plain tokens get an empty sprite name.
			this.TokenSprite = "";
			break;
		case TipoToken.Rock:
			this.PodeCair = false;
			this.TokenSprite = "rock_01";
			break;
		case TipoToken.StoneLava:
			this.PodeCair = false;
			this.TokenSprite = "stone_lava";
			break;
		case TipoToken.Box:
			this.PodeCair = false;
			this.TokenSprite = "box";
			break;
		case TipoToken.Metal:
			this.PodeCair = false;
			this.TokenSprite = "metal_01";
			break;
		case TipoToken.Imp:
			this.PodeCair = false;
			this.TokenSprite = "imp";
			break;
		// All five dirt kinds share the same picture and fall like tokens, but they cannot be
		// selected.
		case TipoToken.Earth:
			this.PodeCair = true;
			this.TokenSprite = "earth_01";
			this.NaoPodeSelecionar = true;
			break;
		case TipoToken.EarthGoldNugget:
			this.PodeCair = true;
			this.TokenSprite = "earth_01";
			this.NaoPodeSelecionar = true;
			break;
		case TipoToken.EarthDynamite:
			this.PodeCair = true;
			this.TokenSprite = "earth_01";
			this.NaoPodeSelecionar = true;
			break;
		case TipoToken.EarthTNTBarrel:
			this.PodeCair = true;
			this.TokenSprite = "earth_01";
			this.NaoPodeSelecionar = true;
			break;
		case TipoToken.EarthBomb:
			this.PodeCair = true;
			this.TokenSprite = "earth_01";
			this.NaoPodeSelecionar = true;
			break;
		// All four keys share one sprite and can fall. The lock kinds below are fixed in place.
		case TipoToken.Key1:
		case TipoToken.Key2:
		case TipoToken.Key3:
		case TipoToken.Key4:
			this.PodeCair = true;
			this.TokenSprite = "key";
			break;
		case TipoToken.Lock1:
		case TipoToken.Lock2:
		case TipoToken.Lock3:
		case TipoToken.Lock4:
			this.PodeCair = false;
			this.TokenSprite = "lock";
			break;
		// The power-up cases leave PodeCair as it was before, which is true on a new instance.
		case TipoToken.PowerUp_Dynamite:
			this.TokenSprite = "dynamite";
			// The bonus flag is only set when a LevelInterface instance exists. Without one, the
			// sprite is still assigned.
			if (LevelInterface.instance)
			{
				LevelInterface.instance.TemBonusPowerUp = 1f;
			}
			break;
		case TipoToken.PowerUp_Bomb:
			this.TokenSprite = "bomb";
			if (LevelInterface.instance)
			{
				LevelInterface.instance.TemBonusPowerUp = 1f;
			}
			break;
		case TipoToken.PowerUp_TNTBarrel:
			this.TokenSprite = "tnt_barrel";
			if (LevelInterface.instance)
			{
				LevelInterface.instance.TemBonusPowerUp = 1f;
			}
			break;
		// Each big rock kind starts on its first sprite, whose name ends in "_1", and never falls.
		case TipoToken.Bigrock_01:
			this.TokenSprite = "bigrock_01_1";
			this.PodeCair = false;
			break;
		case TipoToken.Bigrock_02:
			this.TokenSprite = "bigrock_02_1";
			this.PodeCair = false;
			break;
		case TipoToken.Bigrock_03:
			this.TokenSprite = "bigrock_03_1";
			this.PodeCair = false;
			break;
		case TipoToken.Bigrock_04:
			this.TokenSprite = "bigrock_04_1";
			this.PodeCair = false;
			break;
		case TipoToken.Bigrock_05:
			this.TokenSprite = "bigrock_05_1";
			this.PodeCair = false;
			break;
		case TipoToken.Bigrock_06:
			this.TokenSprite = "bigrock_06_1";
			this.PodeCair = false;
			break;
		case TipoToken.Bigrock_07:
			this.TokenSprite = "bigrock_07_1";
			this.PodeCair = false;
			break;
		case TipoToken.Bigrock_08:
			this.TokenSprite = "bigrock_08_1";
			this.PodeCair = false;
			break;
		case TipoToken.PowerUpHammer:
			this.TokenSprite = "powerup_hammer";
			this.PodeCair = true;
			break;
		case TipoToken.PowerUpLightning:
			this.TokenSprite = "powerup_lighning";
			this.PodeCair = true;
			break;
		case TipoToken.PowerUpStake:
			this.TokenSprite = "powerup_stake";
			this.PodeCair = true;
			break;
		case TipoToken.PowerUpTorch:
			this.TokenSprite = "powerup_torch";
			this.PodeCair = true;
			break;
		case TipoToken.PowerUpWand:
			this.TokenSprite = "powerup_wand";
			this.PodeCair = true;
			break;
		case TipoToken.PowerUpWhirlwind:
			this.TokenSprite = "powerup_whirlwind";
			this.PodeCair = true;
			break;
		// LevelItem and unlisted kinds keep the old sprite and falling setting. Only the kind is
		// stored and selection is reset.
		case TipoToken.LevelItem:
			break;
		default:
			return;
		}
	}

	public bool isKey()
	{
		// This check relies on Key1 to Key4 being declared consecutively in the enum.
		return this.TipoToken >= TipoToken.Key1 && this.TipoToken <= TipoToken.Key4;
	}

	public bool IsOnboardPowerUp()
	{
		// This is true only for kinds declared from PowerUp_Dynamite to PowerUp_TNTBarrel. It does
		// not cover PowerUpHammer and the other power-up kinds.
		return this.TipoToken >= TipoToken.PowerUp_Dynamite && this.TipoToken <= TipoToken.PowerUp_TNTBarrel;
	}

	public bool isEarth()
	{
		// This covers Earth through EarthBomb, assuming the five dirt kinds are declared in that
		// order.
		return this.TipoToken >= TipoToken.Earth && this.TipoToken <= TipoToken.EarthBomb;
	}

	/// <summary>
	/// When false, the tile stays in place while the tiles around it drop.
	/// </summary>
	public bool PodeCair = true;

	public bool NaoPodeSelecionar;

	public TipoToken TipoToken;

	/// <summary>
	/// This holds a sprite name rather than a sprite. It is empty for plain tokens.
	/// </summary>
	public string TokenSprite;
}
