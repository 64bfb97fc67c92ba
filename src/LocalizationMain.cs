using UnityEngine;
using UnityEngine.UI;

public class LocalizationMain: MonoBehaviour
{
    public bool doIfEmpty = false;
    public string prefix = string.Empty, postfix = string.Empty;
    
    private void Start()
    {
        Refresh();
    }

    public void Refresh()
    {
        Text t = GetComponent<Text>();
        
        // doIfEmpty가 설정되었을 때
        // 기존 텍스트가 공백이 아니면 스킵
        // 기존 텍스트가 공백이면 스킵하지 않을 시 덮어씌워짐
        if(doIfEmpty && !string.IsNullOrEmpty(t.text)) return;

        // The GameObject's name is the text key, so renaming the object changes which text
        // appears.
        t.text = prefix + LocalizationManager.instance.GetText(name) + postfix;
        t.font = LocalizationManager.instance.GetProperFont();
    }
}
