using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A fighting map object, the player or a monster: health, attack, motions, buffs, lasting effects and the
/// cards it plays in battle.
/// </summary>
public class UIUnit : UIMapObject
{
	public string unitName;
	public Transform unitView;
	public Vector3 effectPosition;
	public Animator anim;

	public int maxHealthPoint;
	public int currHealthPoint;
	public int minAttackDamage;
	public int maxAttackDamage;

	[HideInInspector]
	public UIUnit targetUnit;
	public UnitMotion currState;
	[HideInInspector]
	public UICard currCard;
	public Queue<UICard> reservedCards = new Queue<UICard>();

	protected List<Buff> buffs = new List<Buff>();
	private List<UIEffect> effects = new List<UIEffect>();
	private UIStateView stateView;

	/// <summary>
	/// In battle only the player, the fighting monsters and the group that holds them stay shown; the ones
	/// that fight show their health above them.
	/// </summary>
	public override void SetBattle(bool battle)
	{
		bool inBattle = battle && (this is UIPlayer || UIBattle.instance.GetMonsters().Contains(this));
		gameObject.SetActive(!battle || inBattle || UIBattle.instance.GetMonsters().Exists(m => m.thisTransform.parent == thisTransform));
		if (inBattle && stateView == null)
		{
			stateView = StageManager.instance.CreateStateView(this);
			stateView.unit = this;
		}
		if (stateView != null)
		{
			stateView.gameObject.SetActive(inBattle);
			stateView.Refresh();
		}
	}

	public void SetMotion(UnitMotion motion)
	{
		currState = motion;
		if (anim != null)
			anim.SetInteger("State", (int)motion);
	}

	public void PlayMotionSound(UnitMotion motion)
	{
		SoundManager.instance.Play(GetMotionEffect(motion));
	}

	public string GetMotionEffect(UnitMotion motion)
	{
		return motion.ToString();
	}

	/// <summary>
	/// A roll between the minimum and maximum attack, both included, raised by the active AttackUp buffs,
	/// of which value is the percentage dealt.
	/// </summary>
	public int GetRandomDamage(int value)
	{
		int damage = Random.Range(minAttackDamage, maxAttackDamage + 1);
		for (int i = 0; i < buffs.Count; i++)
		{
			if (buffs[i].bType == BuffType.AttackUp)
				damage += buffs[i].value;
		}
		return Commons.ComputeValue(damage, value);
	}

	private Buff FindBuff(BuffType type)
	{
		for (int i = 0; i < buffs.Count; i++)
		{
			if (buffs[i].bType == type)
				return buffs[i];
		}
		return null;
	}

	protected void RemoveBuff(Buff buff)
	{
		buffs.Remove(buff);
		RemoveEffect(GetMotionEffect(buffMotions[(int)buff.bType]));
	}

	// the effect that each BuffType shows while it lasts
	private static readonly UnitMotion[] buffMotions = { UnitMotion.SideStep, UnitMotion.Shield, UnitMotion.Buff,
		UnitMotion.Counter, UnitMotion.Protective, UnitMotion.HitWeak };

	public void SetDamage(Damage dmg)
	{
		if (currHealthPoint <= 0)
			return;

		int value = (dmg.dmgType == DamageType.DoT || dmg.dmgType == DamageType.CounterAttack) ? dmg.value : dmg.GetDamage();

		// buffs against a direct attack
		if (dmg.dmgType != DamageType.DoT && dmg.dmgType != DamageType.CounterAttack)
		{
			if (FindBuff(BuffType.Sidestep) != null)
			{
				EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Miss, this));
				return;
			}
			Buff shield = FindBuff(BuffType.Shield);
			if (shield != null)
			{
				RemoveBuff(shield);
				EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Protect, this));
				return;
			}
			Buff counter = FindBuff(BuffType.CounterShield);
			if (counter != null)
			{
				RemoveBuff(counter);
				EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Protect, this));
				if (dmg.ownerUnit != null)
				{
					SetMotion(UnitMotion.CounterAttack);
					EventManager.instance.AriseEvent(DamageEvent.Create(new Damage(DamageType.CounterAttack, this, value), dmg.ownerUnit, UIBattle.turnMotionTime));
				}
				return;
			}
		}

		Buff protective = FindBuff(BuffType.Protective);
		if (protective != null)
		{
			int absorbed = Mathf.Min(protective.value, value);
			protective.Use(absorbed);
			value -= absorbed;
			if (protective.value <= 0)
				RemoveBuff(protective);
			if (value == 0)
			{
				EventManager.instance.AriseEvent(EffectEvent.Create(UnitMotion.Protect, this, absorbed));
				return;
			}
		}

		UnitMotion hit = UnitMotion.Hit;
		switch (dmg.dmgType)
		{
			case DamageType.Critical: hit = UnitMotion.HitSmash; break;
			case DamageType.DoT: hit = UnitMotion.HitDoT; break;
			case DamageType.Continuous:
				hit = UnitMotion.HitWeak;
				Buff dot = new Buff(dmg.ownerUnit, BuffType.ContinuousDamage, value);
				dot.durationTurn = dmg.subValue;
				AddBuff(dot);
				break;
		}
		EventManager.instance.AriseEvent(EffectEvent.Create(hit, this, value));
		SetMotion(hit);

		if (dmg.ownerUnit is UIPlayer)
			StatisticsManager.instance.AddStatistics("AttackValue", string.Empty, value);
		LoseHealth(value);
	}

	/// <summary>
	/// Lowers health, never below 0, and ends the unit at 0.
	/// </summary>
	protected void LoseHealth(int value)
	{
		currHealthPoint = Mathf.Max(0, currHealthPoint - value);
		if (this is UIPlayer)
			StatisticsManager.instance.AddStatistics("DamagedValue", string.Empty, value);
		OnUpdateLife();
		if (currHealthPoint == 0)
			Die();
	}

	protected virtual void OnUpdateLife()
	{
		if (stateView != null)
			stateView.Refresh();
	}

	/// <summary>
	/// A fallen monster stays in the battle at 0 HP, in its Die motion, and leaves it a second later.
	/// </summary>
	protected virtual void Die()
	{
		SetMotion(UnitMotion.Die);
		EventManager.instance.AriseEvent(GameEvent.Create(this, RemoveUnit, 0, 1f));
	}

	public void SetHeal(int value)
	{
		int heal = Mathf.Min(Commons.ComputeValue(maxHealthPoint, value), maxHealthPoint - currHealthPoint);
		currHealthPoint += heal;
		if (this is UIPlayer)
			StatisticsManager.instance.AddStatistics("HealValue", string.Empty, heal);
		OnUpdateLife();
	}

	public void AddBuff(Buff buff)
	{
		buffs.Add(buff);
	}

	/// <summary>
	/// Damage over time lands on the turns after its hit; then the buffs whose finish turn has come are
	/// dropped.
	/// </summary>
	public void FinishTurn()
	{
		int turn = UIBattle.instance.turn;
		foreach (Buff buff in buffs.ToArray())
		{
			if (buff.bType == BuffType.ContinuousDamage && buff.startTurn < turn)
				SetDamage(new Damage(DamageType.DoT, buff.ownerUnit, buff.value));
		}
		foreach (Buff buff in buffs.ToArray())
		{
			if (buff.finishTurn <= turn)
				RemoveBuff(buff);
		}
		currCard = null;
	}

	public void AddEffect(UIEffect effect)
	{
		effects.Add(effect);
	}

	public void RemoveEffect(string id)
	{
		foreach (UIEffect effect in effects.ToArray())
		{
			if (effect == null || effect.name == id)
			{
				effects.Remove(effect);
				if (effect != null)
					Destroy(effect.gameObject);
			}
		}
	}

	public void ReserveCard(UICard card)
	{
		currCard = card;
	}

	public bool PlayReservedAction(int slot)
	{
		if (currCard == null || currHealthPoint <= 0)
			return false;
		return currCard.PlayAction(slot);
	}

	public virtual void RemoveCard(UICard card)
	{
		reservedCards = new Queue<UICard>(new List<UICard>(reservedCards).FindAll(c => c != card));
	}

	public virtual void RemoveUnit()
	{
		SetMotion(UnitMotion.Die);
		UIBattle.instance.RemoveMonster(this);
		StatisticsManager.instance.AddStatistics("KillMonster", name, 1);
		StartCoroutine(Remover());
	}

	private IEnumerator Remover()
	{
		yield return new WaitForSeconds(1f);
		Destroy(gameObject);
	}
}
