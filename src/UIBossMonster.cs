/// <summary>
/// The stage's boss, placed after the last section.
/// </summary>
public class UIBossMonster : UIMonster
{
}
