/*
 * Sets up the championship ad boards for the active mission. On a championship, every text mesh
 * shows a localized title for the current region's country, and every flag material gets that
 * country's flag texture. On any other mission type the boards are destroyed. With no active
 * mission nothing changes.
 */
using UnityEngine;

public class AdBoardHelper : MonoBehaviour 
{
	public Material[] FlagMaterials;
	public TextMesh[] TextMeshes;

	private void Awake()
	{
		Mission mission = UserDataManager.Instance._activeMission;
		if (mission != null)
		{
			if (mission.type == "championship")
			{
				CountryEnum country = TTCountry.GetCountryFromRegion(RegionDataManager.Instance.CUR_REGION);
				// The localization key is "championship" followed by the country enum name in
				// lowercase.
				string txt = iLoc.T((LocalizationKey)("championship"+country.ToString().ToLower()), null);
				foreach (TextMesh tm in TextMeshes)
				{
					tm.text = txt;
				}

				string spriteName = TTCountry.GetSpriteNameFromCountry (country);
				Texture2D tex = RenmeTec.AssetLoader.Load<Texture2D>("UI/countries/" + spriteName);
				if (tex != null)
				{
					foreach (Material mat in FlagMaterials)
                    {
                        mat.mainTexture = tex;
                    }
				}

			}
			else 
			{
				foreach (TextMesh tm in TextMeshes)
                {
                	// The text mesh's grandparent is taken as the whole board, so each text mesh
                	// must sit two levels below its board object.
                	GameObject board = tm.transform.parent.parent.gameObject;
                    Destroy(board);

                }
				
			}

		}
		
	}



	
}
