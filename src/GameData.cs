/*
 * Declares shared state enums for intro phases, unit motions, object kinds, play or pause, open
 * modes and top-level game states.
 */
using UnityEngine;

public enum IntroState { Start, Wait, Fade, Menu }
public enum UnitMotion { Idle, Run, SideStep, Attack, SideAttack, Smash, Shield, Buff, Die, WeakAttack, Counter, 
    CounterAttack, Heal, Protective, Hit, HitSmash, HitWeak, Miss, HitDoT, BaseHit, GetEvent, Protect }
public enum ObjectType { None, Damage, Heal, Card, Root, Block }
public enum TimeState { Play, Pause }
public enum OpenMode { Get, Use, Show }
public enum GameState { Intro, Main, Play, Battle, Reward, GameOver }
