/*
 * The runner unit: while running it moves up at runSpeed, halved when slowed, and stands still
 * when blocked or outside the Play state; it steps one column sideways unless rooted or the target
 * cell is blocked. ReadyBattle copies the held cards into a battle pile, GetRandomCards draws from
 * that pile without replacement, and FinishBattle drops the buffs and resumes running. Health and
 * attack upgrades are kept apart from the base stats and added to them in InitPlayer. onUpdateLife
 * is raised after each change to health, cards or upgrades.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The runner: runs up the map, steers between the columns, holds the cards and fights with them.
/// </summary>
public class UIPlayer : UIUnit
{
	/// <summary>
	/// Null when no StageManager exists; otherwise it is the player that StageManager holds.
	/// </summary>
	public static UIPlayer instance
	{
		get
		{
			if (StageManager.instance != null)
				return StageManager.instance.player;
			return null;
		}
	}

	public string[] startingCardIds;
	public int maxCardCount = 20;
	public List<UICard> haveCardList = new List<UICard>();
	public List<UICard> battleCards = new List<UICard>();
	public bool cardIsInited;

	public int damageUpgrade;
	public int healthUpgrade;

	public Vector3 defaultPosition;
	public bool reserveRevive;
	public float runSpeed = 600f;
	public float invincibleTime = 1f;
	public string runSound = "Run";

	public Commons.SimpleDelegate onUpdateLife;

	public bool isInvincibility;
	private bool isRunning;
	private bool soundPaused;
	private bool _isBlocked;
	private bool _isSlowed;
	private bool _isRooted;

	public int currCardCount { get { return haveCardList.Count; } }
	public int currAtkCardCount { get { return haveCardList.FindAll(c => c.cardType == CardType.Attack).Count; } }
	public int currSkillCardCount { get { return haveCardList.FindAll(c => c.cardType == CardType.Skill).Count; } }

	public bool isBlocked
	{
		get { return _isBlocked; }
		set { _isBlocked = value; UpdateVelocity(); }
	}

	public bool isSlowed
	{
		get { return _isSlowed; }
		set { _isSlowed = value; UpdateVelocity(); }
	}

	public bool isRooted
	{
		get { return _isRooted; }
		set
		{
			_isRooted = value;
			// Unlike the other two flags, this setter needs StageManager.instance to exist; the
			// others only recompute velocity.
			StageManager.instance.SetRootedPlayer(value);
		}
	}

	/// <summary>
	/// A new game starts at full health with the starting cards; otherwise the saved run is restored.
	/// </summary>
	public void InitPlayer(bool newGame)
	{
		if (newGame || !DataManager.instance.LoadPlayer(this))
		{
			for (int i = 0; i < startingCardIds.Length; i++)
				AddCard(UICard.Create(this, startingCardIds[i], OpenMode.Use));
			cardIsInited = true;
			// The upgrade is added here because maxHealthPoint gets it only on the next line: base
			// 100 with upgrade 20 starts at 120 of 120.
			currHealthPoint = maxHealthPoint + healthUpgrade;
		}
		maxHealthPoint += healthUpgrade;
		minAttackDamage += damageUpgrade;
		maxAttackDamage += damageUpgrade;
		UpdateLife();
	}

	private void UpdateVelocity()
	{
		if (isRunning && !isBlocked && GAMEManager.instance.gameState == GameState.Play)
			velocity = Vector2.up * (isSlowed ? runSpeed / 2 : runSpeed);
		else
			velocity = Vector2.zero;
	}

	public void Run()
	{
		isRunning = true;
		SetMotion(UnitMotion.Run);
		UpdateVelocity();
		SoundManager.instance.Play(gameObject, runSound, true);
		ObjectManager.instance.StartRunning();
	}

	public void Stop()
	{
		isRunning = false;
		SetMotion(UnitMotion.Idle);
		UpdateVelocity();
		AudioSource source = GetComponent<AudioSource>();
		if (source != null)
			SoundManager.instance.Stop(source);
	}

	public void PauseSound()
	{
		AudioSource source = GetComponent<AudioSource>();
		// soundPaused is set only when a playing sound is stopped here, so ResumeSound restarts
		// only that sound, and only while still running.
		if (source != null && source.isPlaying)
		{
			source.Stop();
			soundPaused = true;
		}
	}

	public void ResumeSound()
	{
		AudioSource source = GetComponent<AudioSource>();
		if (source != null && soundPaused && isRunning)
			source.Play();
		soundPaused = false;
	}

	public void MoveLeft()
	{
		Move(-1);
	}

	public void MoveRight()
	{
		Move(1);
	}

	private void Move(int dx)
	{
		// The cell one step to the side is checked before moving, and the column then changes by
		// exactly dx.
		if (isRooted || ObjectManager.instance.CheckBlock(blockPosition + Vector2.right * dx))
			return;
		blockPositionX += dx;
	}

	/// <summary>
	/// The knock-back after a hazard: a short invincibility.
	/// </summary>
	public void OnBreak()
	{
		isInvincibility = true;
		StartCoroutine(InvincibilityTimer());
	}

	private IEnumerator InvincibilityTimer()
	{
		yield return new WaitForSeconds(invincibleTime);
		isInvincibility = false;
	}

	/// <summary>
	/// Damage on the map, which no buff changes.
	/// </summary>
	public void SetRealDamage(UnitMotion motion, int value)
	{
		SetMotion(motion);
		// Skips SetDamage and its buffs; LoseHealth clamps health at 0 and calls Die when it
		// reaches 0.
		LoseHealth(value);
	}

	protected override void OnUpdateLife()
	{
		base.OnUpdateLife();
		UpdateLife();
	}

	private void UpdateLife()
	{
		if (onUpdateLife != null)
			onUpdateLife();
	}

	protected override void Die()
	{
		// Unlike a monster's Die, nothing is removed: the run stops, a Death statistic is counted
		// and the game over is raised.
		Stop();
		SetMotion(UnitMotion.Die);
		StatisticsManager.instance.AddStatistics("Death", string.Empty, 1);
		StageManager.instance.OnGameOver();
	}

	public void AddCard(UICard card)
	{
		card.ownerUnit = this;
		card.gameObject.SetActive(false);
		// A card already held is re-owned and hidden again but not listed twice.
		if (!haveCardList.Contains(card))
			haveCardList.Add(card);
		UpdateLife();
	}

	public bool CheckAddCard(UICard card)
	{
		return currCardCount < maxCardCount;
	}

	public override void RemoveCard(UICard card)
	{
		haveCardList.Remove(card);
		// Dropped from both the deck and the current draw pile, so it cannot be drawn later in the
		// battle.
		battleCards.Remove(card);
		UpdateLife();
	}

	public void ReadyBattle()
	{
		Stop();
		battleCards = new List<UICard>(haveCardList);
	}

	public List<UICard> GetRandomCards(int count)
	{
		List<UICard> cards = new List<UICard>();
		// No card is drawn twice; fewer than count come back once the pile is empty, and none for
		// a count of 0 or less.
		while (cards.Count < count && battleCards.Count > 0)
		{
			int idx = Random.Range(0, battleCards.Count);
			cards.Add(battleCards[idx]);
			battleCards.RemoveAt(idx);
		}
		return cards;
	}

	public void FinishBattle()
	{
		// Iterates over a copy because RemoveBuff changes the buff list.
		foreach (Buff buff in buffs.ToArray())
			RemoveBuff(buff);
		battleCards.Clear();
		currCard = null;
		targetUnit = null;
		Time.timeScale = 1f;
		Run();
	}

	public void Revive()
	{
		// maxHealthPoint already includes the upgrades, so revival restores the full upgraded
		// health.
		currHealthPoint = maxHealthPoint;
		SetMotion(UnitMotion.Idle);
		OnUpdateLife();
		if (GAMEManager.instance.gameState == GameState.Play)
			Run();
	}

	public void UpgradeHP(int value)
	{
		healthUpgrade += value;
		// Current health rises with the maximum: 80 of 100 with value 10 becomes 90 of 110.
		maxHealthPoint += value;
		currHealthPoint += value;
		StatisticsManager.instance.AddStatistics("Upgrade", "HP", 1);
		UpdateLife();
	}

	public void UpgradeDamage(int value)
	{
		damageUpgrade += value;
		minAttackDamage += value;
		maxAttackDamage += value;
		StatisticsManager.instance.AddStatistics("Upgrade", "ATK", 1);
		UpdateLife();
	}

	public void SavePlayerData()
	{
		DataManager.instance.SavePlayer(this);
	}
}
