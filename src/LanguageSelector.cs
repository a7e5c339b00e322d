/*
 * Cycles the game's language with left and right arrows, wrapping at both ends. It shows the
 * current language's native name in a label with a punch-scale effect.
 */
using UnityEngine;

public class LanguageSelector : MonoBehaviour
{

    //change the order to match up with the enum o ftyep iLoc.Languag
    string[] LanguageList;

    public UILabel CurLangLabel;
	
    // Use this for initialization
    void Start()
    {
        // Each entry is looked up by casting iLoc.Language to int, so the order and count must
        // match that enum's values.
        LanguageList = new string[11];
        LanguageList[0] = "ENGLISH";
        LanguageList[1] = "français".ToUpper();
        LanguageList[2] = "ITALIANO";
        LanguageList[3] = "DEUTSCH";
        LanguageList[4] = "español".ToUpper();
        LanguageList[5] = "简体中文";
        LanguageList[6] = "日本語";
        LanguageList[7] = "العربية".ToUpper();
        LanguageList[8] = "PORTUGUÊS";
        LanguageList[9] = "РУССКИЙ";
        LanguageList[10] = "TÜRK";
        SetLabelToCurLanguage();
    }

    void SetLabelToCurLanguage()
    {
        CurLangLabel.text = LanguageList[(int)iLoc.Instance.CurLanguage];
        // The scale is reset before punching so that repeated taps always animate from normal
        // size.
        CurLangLabel.transform.localScale = Vector3.one;
        UIUtils.PunchScale(CurLangLabel.gameObject, new Vector3(), 0.3f);


    }

    public void OnArrowRight()
    {
        AudioManager.instance.PlayTickSound();
        int langvalue = (int) iLoc.Instance.CurLanguage;
        // Index 10 is the last entry and wraps to 0. Any other value simply advances by one.
        if (langvalue == LanguageList.Length - 1)
        {

            langvalue = 0;
        }
        else
        {
            langvalue++;
        }
        iLoc.Instance.SetLanguage((iLoc.Language)langvalue);
        SetLabelToCurLanguage();
    }

    public void OnArrowLeft()
    {
        AudioManager.instance.PlayTickSound();
        int langvalue = (int)iLoc.Instance.CurLanguage;
        // Stepping left from 0 wraps to the last entry, index 10.
        if (langvalue == 0)
        {

            langvalue = LanguageList.Length - 1;
        }
        else
        {
            langvalue--;
        }
        iLoc.Instance.SetLanguage((iLoc.Language)langvalue);

         SetLabelToCurLanguage();

        
    }
}
