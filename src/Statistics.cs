/*
 * Serializable record of a player's game counters, keyed by string stat names with an optional
 * part qualifier. SetValue overwrites, AddValue increments and GetValue reads the same set of
 * names; unknown names are ignored and read as 0. Per-stage and per-monster counts live in lists
 * indexed by stage number and by position in StatisticsManager's monster id array, and both write
 * methods grow these lists on demand. Card counts keep a total alongside Attack and Skill
 * subtotals.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

[System.Serializable]
public class Statistics {

	/// <summary>
	/// Identifier passed to the constructor, empty by default.
	/// </summary>
	public string statisticsId;

	// 여정의 가장 먼 <랭킹>
	public int maxRanking;
	// <죽은> 횟수
	public int deathCount;
	// 다른 플레이어<충돌> 횟수
	public int collisionCount;
	// 오아시스 사용 횟수
	public int useOasisCount;
	// 카드의 성소 사용 횟수 
	public int useCardSanctum;
	// 카드 <성장> 횟수
	public int upgradeAtkCount;
	public int upgradeHPCount;
	// 카드 <습득> 전체 / 공격 / 스킬
	public int getCardCount;
	/// <summary>
	/// SetValue rebuilds getCardCount from these two subtotals alone, while AddValue also counts
	/// parts that are neither Attack nor Skill.
	/// </summary>
	public int getAtkCardCount;
	public int getSkillCardCount;
	// 레어 카드 <습득>
	public int getRareCardCount;
	// 카드 <사용> 전체 / 공격 / 스킬
	public int useCardCount;
	/// <summary>
	/// The same split as the get counts: SetValue rebuilds useCardCount from these two, while
	/// AddValue counts every part.
	/// </summary>
	public int useAtkCardCount;
	public int useSkillCardCount;
	// 레어 카드 <사용> 
	public int useRareCardCount;
	// 스테이지별 <클리어> 횟수
	public List<int> stageClearCount;
	// 엔딩 본 횟수
	public int endingCount;
	// 총 준 피해량
	public int attackValue;
	// 총 피해받은 양
	public int damagedValue;
	// 회복한 양
	public int healValue;
	// 처치한 <몬스터> 수
	public int totalKillMonsterCount;
	// 처치한 몬스터별 killMonsterCount
	public List<int> killMonsterCount;
	// 승리한 <전투> 횟수
	public int battleWinCount;

	/// <summary>
	/// GAMEManager.instance and StatisticsManager.instance must both exist, because the stage list
	/// is sized to finalStageIndex + 1 zeros and the kill list to monsterCount zeros.
	/// </summary>
	public Statistics(string id = "") {
		this.statisticsId = id;
		
		// -1 marks that no ranking has been recorded yet; Ranking updates treat any negative value
		// as unset.
		this.maxRanking = -1; 
		this.deathCount = 0; 
		this.collisionCount = 0; 
		this.useOasisCount = 0; 
		this.useCardSanctum = 0; 
		
		this.upgradeAtkCount = 0; 
		this.upgradeHPCount = 0; 
		this.getCardCount = 0; 
		this.getAtkCardCount = 0; 
		this.getSkillCardCount = 0; 
		this.getRareCardCount = 0; 
		this.useCardCount = 0; 
		this.useAtkCardCount = 0; 
		this.useSkillCardCount = 0; 
		this.useRareCardCount = 0; 
		
		this.stageClearCount = new List<int> (); 
		for (int i=0; i<=GAMEManager.instance.finalStageIndex; i++) {
			this.stageClearCount.Add (0);
		}
		
		this.endingCount = 0; 
		this.attackValue = 0; 
		this.damagedValue = 0; 
		this.healValue = 0; 
		this.totalKillMonsterCount = 0; 
		this.killMonsterCount = new List<int> (); 
		for (int i=0; i<StatisticsManager.instance.monsterCount; i++) {
			this.killMonsterCount.Add (0);
		}
		this.battleWinCount = 0;

	}
	
	public void SetValue(string stat, string part = "", int value = 0) {
		switch (stat) {
		case "Ranking":
			// Keeps the smallest ranking seen: starting from -1, a 5 sets 5, a 3 then sets 3, and
			// a later 7 leaves 3.
			if(maxRanking > value || maxRanking < 0) {
				maxRanking = value;
			}
			break;
		case "Death":
			deathCount = value;
			break;
		case "Collision":
			collisionCount = value;
			break;
		case "UseOasis":
			useOasisCount = value;
			break;
		case "UseCardSanctum":
			useCardSanctum = value;
			break;
			
		case "Upgrade":
			if(part == "ATK") { upgradeAtkCount = value; }
			else if(part == "HP") { upgradeHPCount = value; }
			break;
		case "GetCard":
			if(part == "Attack") { getAtkCardCount = value; }
			else if(part == "Skill") { getSkillCardCount = value; }
			// The total is rebuilt from both subtotals, so after every overwrite it equals Attack
			// plus Skill.
			getCardCount = getAtkCardCount + getSkillCardCount;
			break;			
		case "GetRareCard":
			getRareCardCount = value;
			break;			
		case "UseCard":
			if(part == "Attack") { useAtkCardCount = value; }
			else if(part == "Skill") { useSkillCardCount = value; }
			useCardCount = useAtkCardCount + useSkillCardCount;
			break;					
		case "UseRareCard":
			useRareCardCount = value;
			break;	
			
		case "ClearStage":
			int partValue = 0;
			// Part must parse as a stage index, and the list grows with zeros first: index 7 on a
			// 5-entry list adds three entries before the write.
			if(int.TryParse (part, out partValue)) {
				while(stageClearCount.Count <= partValue) { 
					stageClearCount.Add (0);
				}
				stageClearCount[partValue] = value;
			}
			break;	
		case "Ending":
			endingCount = value;
			break;
			
		case "AttackValue":
			attackValue = value;
			break;			
		case "DamagedValue":
			damagedValue = value;
			break;		
		case "HealValue":
			healValue = value;
			break;		
		case "KillMonster":
			// Every monster id equal to part is updated, and the total moves by the difference:
			// with a total of 10 and 4 stored for this monster, setting 6 gives 12.
			for(int i=0; i<StatisticsManager.instance.monsterIds.Length; i++) {
				if(StatisticsManager.instance.monsterIds[i] == part) {
					while(killMonsterCount.Count <= i) { killMonsterCount.Add (0); }
					totalKillMonsterCount = totalKillMonsterCount
													+ value - killMonsterCount[i];
					killMonsterCount[i] = value;
				}
			}
			break;					
		case "WinBattle":
			battleWinCount = value;
			break;		
		}
	}
	
	public void AddValue(string stat, string part = "", int value = 1) {
		switch (stat) {
		case "Ranking":
			if(maxRanking > value || maxRanking < 0) {
				maxRanking = value;
			}
			break;
		case "Death":
			deathCount += value;
			break;
		case "Collision":
			collisionCount += value;
			break;
		case "UseOasis":
			useOasisCount += value;
			break;
		case "UseCardSanctum":
			useCardSanctum += value;
			break;
			
		case "Upgrade":
			if(part == "ATK") { upgradeAtkCount += value; }
			else if(part == "HP") { upgradeHPCount += value; }
			break;
		case "GetCard":
			// The total rises by value for any part, and only Attack or Skill also raise a
			// subtotal.
			getCardCount += value;
			if(part == "Attack") { getAtkCardCount += value; }
			else if(part == "Skill") { getSkillCardCount += value; }
			break;
		case "GetRareCard":
			getRareCardCount += value;
			break;
		case "UseCard":
			useCardCount += value;
			if(part == "Attack") { useAtkCardCount += value; }
			else if(part == "Skill") { useSkillCardCount += value; }
			break;
		case "UseRareCard":
			useRareCardCount += value;
			break;
			
		case "ClearStage":
			int partValue = 0;
			if(int.TryParse (part, out partValue)) {
				while(stageClearCount.Count <= partValue) {
					stageClearCount.Add (0);
				}
				stageClearCount[partValue] = stageClearCount[partValue] + value;
			}
			break;
		case "Ending":
			endingCount += value;
			break;
			
		case "AttackValue":
			attackValue += value;
			break;
		case "DamagedValue":
			damagedValue += value;
			break;
		case "HealValue":
			healValue += value;
			break;
		case "KillMonster":
			// The total rises even when part matches no monster id.
			totalKillMonsterCount += value;
			for(int i=0; i<StatisticsManager.instance.monsterIds.Length; i++) {
				if(StatisticsManager.instance.monsterIds[i] == part) {
					while(killMonsterCount.Count <= i) { killMonsterCount.Add (0); }
					killMonsterCount[i] += value;
				}
			}
			break;
		case "WinBattle":
			battleWinCount += value;
			break;
		}
	}

	public int GetValue(string stat, string part = "") {
		switch(stat) {
		case "Ranking": return maxRanking;
		case "Death": return deathCount;
		case "Collision": return collisionCount;
		case "UseOasis": return useOasisCount;
		case "UseCardSanctum": return useCardSanctum;
		case "Upgrade": 
			if(part == "ATK") { return upgradeAtkCount; }
			else if(part == "HP") { return upgradeHPCount; }
			// Any other part falls through to the final return of 0.
			break;
		case "GetCard": 
			if(part == "Attack") { return getAtkCardCount; }
			else if(part == "Skill") { return getSkillCardCount; }
			else { return getCardCount; }
		case "GetRareCard": return getRareCardCount;
		case "UseCard": 
			if(part == "Attack") { return useAtkCardCount; }
			else if(part == "Skill") { return useSkillCardCount; }
			else { return useCardCount; }
		case "UseRareCard": return useRareCardCount;
		case "ClearStage": 
			int partValue = 0;
			// An empty part sums every stage, and an index past the end of the list reads as 0
			// instead of throwing.
			if(string.IsNullOrEmpty (part)) {
				int sum = 0;
				for(int i=0; i<stageClearCount.Count; i++) {
					sum += stageClearCount[i];
				} return sum;
			} 
			if(int.TryParse (part, out partValue)) { 
				if(stageClearCount.Count <= partValue) { return 0;}
				return stageClearCount[partValue]; 
			}
			break;
		case "Ending": return endingCount;
		case "AttackValue": return attackValue;
		case "DamagedValue": return damagedValue;
		case "HealValue": return healValue;
		case "KillMonster": 
			// An empty part returns the running total, while an id that is not found, or is past
			// the end of the list, reads as 0.
			if(string.IsNullOrEmpty (part)) {
				return totalKillMonsterCount;
			} else {
				for(int i=0; i<StatisticsManager.instance.monsterIds.Length; i++) {
					if(StatisticsManager.instance.monsterIds[i] == part) {
						if(killMonsterCount.Count <= i) { return 0; }
						return killMonsterCount[i];
					}
				}
			} 
			break;
		case "WinBattle": return battleWinCount;
		}
		return 0;
	}

}
