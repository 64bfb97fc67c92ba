using UnityEngine;

public class EffectManager: MonoBehaviour
{
    /// <summary>
    /// Null outside a stage, when no StageManager exists; callers must check.
    /// </summary>
    public static EffectManager instance
    {
        get
        {
            if(StageManager.instance != null) return StageManager.instance.effMgr;
            return null;
        }
    }

    // 모든 Effect의 부모 Tr
    [SerializeField]
    Transform effRoot;
    // 미리 생성된 Effect에서 복제해서 사용
    [SerializeField]
    GameObject[] prefEffects;

    // 타겟 마크 이펙트
    UIEffect targetEffect = null;

    // 이펙트 생성
    public UIEffect CreateUnitEffect(string effectId, UIUnit target, int effectValue = 0)
    {
        // Linear search by prefab name; an unknown id returns null.
        for(int i = 0; i < prefEffects.Length; i++)
        {
            // 이펙트 ID 일치하는 것 검사
            if(prefEffects[i].name == effectId)
            {
                UIEffect res = Instantiate(prefEffects[i], effRoot).GetComponent<UIEffect>();
                // Instantiate appends "(Clone)" to the name, so the name is reset to the id.
                res.name = effectId;
                res.SetValue(effectValue);

                // 대상 유닛 설정
                if(target != null)
                {
                    // An effect with duration 0 is registered on the target as a lasting buff or
                    // debuff.
                    res.targetUnit = target;

                    // 버프 및 디버프 이펙트라면
                    if(res.duration == 0)
                    {
                        // 대상의 버프, 디버프 이펙트에 추가
                        target.AddEffect(res);
                    }

                    // 월드 좌표계가 아니라면
                    if(!res.isGlobal)
                    {
                        // 해당 유닛의 자식으로 설정하고 이펙트 포지션 적용
                        res.transform.SetParent(target.unitView.transform, false);
                        // Parented with worldPositionStays false, so this position is local to the
                        // unit view.
                        res.transform.localPosition = target.effectPosition;
                    }
                }

                return res;
            }
        }
        return null;
    }

    // 타겟 mark 표시
    public UIEffect SetVisualTarget(UIUnit target, bool isTargetting)
    {
        // Only one target mark exists at a time. Targeting the same unit again keeps it, and a
        // null target or false clears it.
        if(targetEffect != null)
        {
            // 해당 유닛에 이미 표시되어 있고 새 설정이 타겟팅 설정이라면 넘어감
            if(targetEffect.targetUnit == target && isTargetting) return targetEffect;

            // 기존 타겟 mark 종료
            targetEffect.targetUnit.RemoveEffect("Target");
            targetEffect = null;
        }

        // 새로 표시
        if(target != null && isTargetting)
            targetEffect = CreateUnitEffect("Target", target);

        return targetEffect;
    }
}
