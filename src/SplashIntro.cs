using UnityEngine;

public class SplashIntro : MonoBehaviour {

	//first launch: the language follows the system's, the menu switches it later (MenuNavigation.SetLang)
	void Awake () {
		if(!PlayerPrefs.HasKey("lang")){
			if(Application.systemLanguage.ToString() == "French"){
				PlayerPrefs.SetString("lang","fr");
			}else{
				PlayerPrefs.SetString("lang","en");
			}
		}
	}
}
