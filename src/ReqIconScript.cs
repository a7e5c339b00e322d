/*
 * Drives one requirement icon that shows an attribute value and name in one of three states:
 * normal, recommended or required. Each Set method activates the icon, shows at most one of the
 * two badge objects, records the state in status and adjusts the optional target label. SetData
 * fills the text independently of the state.
 */
using DG.Tweening;
using UnityEngine;

public class ReqIconScript : MonoBehaviour
{
    public GameObject recommended;
    public GameObject required;
    public UILabel LabelAttrName;
    public UILabel LabelAttrVal;
    public UILabel TargetLabel;
    public string status = string.Empty;


    /// <summary>
    /// Text colour used on the target label in the recommended state; the required state uses
    /// white.
    /// </summary>
    private Color32 DarkText = new Color32(0x2A, 0x22, 0x02, 0xFF);

    private void Awake()
    {
        recommended.SetActive(false);
        required.SetActive(false);
        // Awake runs when the icon is created or first activated, before any Set call takes
        // effect, so a state set right after creation is kept.
        status = "new";
    }

    /// <summary>
    /// Hides both badges and clears the target text, but leaves the target label's colour as the
    /// last state set it.
    /// </summary>
    public void SetNormal()
    {
        gameObject.SetActive(true);
        recommended.SetActive(false);
        required.SetActive(false);
        status = "normal";
        if (TargetLabel != null)
        {
            TargetLabel.text = string.Empty;
        }
    }

    public void SetRecommended()
    {
        gameObject.SetActive(true);
        required.SetActive(false);
        recommended.SetActive(true);

        status = "recommended";
        if (TargetLabel != null)
        {
            TargetLabel.color = DarkText;
        }
    }

    public void SetRequired()
    {
        gameObject.SetActive(true);
        recommended.SetActive(false);
        required.SetActive(true);

        status = "required";
        if (TargetLabel != null)
        {
            TargetLabel.color = Color.white;
        }
    }

    /// <summary>
    /// An empty attrName keeps the name already shown, so a value can be updated alone. targetVal
    /// defaults to empty, which clears the target label.
    /// </summary>
    public void SetData(string attrVal, string attrName, string targetVal = "")
    {
        LabelAttrVal.text = attrVal;
        if (attrName != string.Empty)
        {
            LabelAttrName.text = attrName;
        }
        if (TargetLabel != null)
        {
            TargetLabel.text = targetVal;
        }
    }
}
