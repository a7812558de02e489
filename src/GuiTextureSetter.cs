/*
 * Loads the texture for TextureKey from PosTranslator into this GUITexture at start, and again
 * whenever the gameplay language reported by PosPrefsManager changes.
 */
using UnityEngine;

public class GUITextureSetter : MonoBehaviour {
    public string TextureKey;
    private string LastLanguage = "";
    
    public void Start () {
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
            guiTexture.texture = PosTranslator.GetTexture(TextureKey);
			
            LastLanguage = PosPrefsManager.GetGameplayLanguage();
        }    
    
    }
    
}
