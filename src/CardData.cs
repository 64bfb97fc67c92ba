/*
 * Declares card categories, with None first, and the Normal and Rare ranks.
 */
using UnityEngine;
using LitJson;

public enum CardType { None, Attack, Skill }
public enum CardRank { Normal, Rare }
