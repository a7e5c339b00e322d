using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class AwardItemMaterial : MonoBehaviour {

    // The constraint material index
    public int MaterialIndex;

    // The original material
    public Material OriginalMaterial;

    // The gold material
    public Material GoldMaterial;

    // The award item type
    public AwardItem Type;

    // Use this for initialization
    void Awake()
    {
        Refresh();
    }

    /// <summary>
    /// Swaps the material slot at MaterialIndex to gold while the award is equipped, and back to
    /// the original otherwise.
    /// </summary>
    public void Refresh()
    {
        // An index past the renderer's slots is skipped without error.
        if (GetComponent<Renderer>().materials.Length > MaterialIndex)
        {
            // The materials array is a copy, so it must be assigned back for the change to take
            // effect.
            Material[] mats = GetComponent<Renderer>().materials;

            if (AwardItemManager.IsAwardItemEquipped(Type))
            {
                mats[MaterialIndex] = GoldMaterial;
                GetComponent<Renderer>().materials = mats;
            }
            else
            {
                mats[MaterialIndex] = OriginalMaterial;
                GetComponent<Renderer>().materials = mats;
            }
        }
    }
}
