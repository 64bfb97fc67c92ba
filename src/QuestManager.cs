/*
 * Exposes the quest manager held by GAMEManager, or null when GAMEManager is absent; InitQuests
 * has an empty body.
 */
using UnityEngine;

public class QuestManager : MonoBehaviour
{
    public static QuestManager instance
    {
        get
        {
            if (GAMEManager.instance != null)
            {
                return GAMEManager.instance.questMgr;
            }
            return null;
        }
    }

    public void InitQuests()
    {
    }
}
