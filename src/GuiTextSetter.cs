/*
 * Shows the translation for the prefix plus object name in this object's GUIText. The text is
 * reloaded whenever the gameplay language changes, which is checked every frame.
 */
using UnityEngine;

public class GUITextSetter : MonoBehaviour
{
    public string TranslationPrefix; 
    
    private string key;
    
    public Color color = Color.white;
    
    /// <summary>
    /// Starts as an empty string, so the first check in Start loads the text for any non-empty
    /// language.
    /// </summary>
    private string LastLanguage = "";
    
    
    public void Start () {
    
        guiText.material.color = color;
    
        key = TranslationPrefix + this.name;
        CheckLanguage();
    }
   	public void Update()
	{
		CheckLanguage();
	}
    
    private void CheckLanguage()
    {
        if (LastLanguage != PosPrefsManager.GetGameplayLanguage())
        {
            guiText.text = PosTranslator.GetValue(key, key);
            LastLanguage = PosPrefsManager.GetGameplayLanguage();
        }    
    
    }
    
}
