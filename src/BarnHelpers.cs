using UnityEngine;
using DG.Tweening;

/// <summary>
/// The barn: its front-end horse models, the breeding spots, the trophy presentation and the 3D
/// cameras, of which one is on at a time. Front-end horse 0 is the active horse; front-end horse n
/// (n from 1) is the stall horse of tier n.
/// </summary>
public class BarnHelpers : MonoBehaviour
{
	/// <summary>One close-up camera per upgrade category, in the order of UpgradeCameras.</summary>
	public enum UpgradeCam { Harness, Bridle, Saddle, Stirrup, Whip, Shoes, Bit }

	public static BarnHelpers Instance;

	[Header("Horses")]
	public GameObject[] FrontEndHorses;
	public HybridHorseHelper HybridHorse;
	public Transform StandardHorseBreedingPos;
	public Transform PremiumHorseBreedingPos;
	public Transform HybridHorseBreedingPos;
	public Transform FoalFinalizePos;

	[Header("Cameras")]
	public Camera MainCamera;
	public Camera BreedingCamera;
	public Transform BreedingCameraPosTwo;
	public Camera FinalBreedingCamera;
	public Camera FoalFinalizeCamera;
	public Camera CinematicCamera;
	public Camera[] UpgradeCameras;
	/// <summary>The trophy with its own camera.</summary>
	public GameObject TrophyPresentation;

	/// <summary>
	/// Set by the screens that show the breeding or skin previews on the front-end horses.
	/// </summary>
	[HideInInspector]
	public bool IsBreedingActive;

	Camera _lastCamera;
	Quaternion _mainCameraRotation;
	Vector3 _breedingCameraPosition;
	Quaternion _breedingCameraRotation;

	void Awake()
	{
		Instance = this;
		_lastCamera = MainCamera;
		_mainCameraRotation = MainCamera.transform.rotation;
		_breedingCameraPosition = BreedingCamera.transform.position;
		_breedingCameraRotation = BreedingCamera.transform.rotation;
	}

	/// <summary>
	/// Null past the last front-end horse.
	/// </summary>
	public GameObject GetFrontEndHorseAtIndex(int index)
	{
		return index < FrontEndHorses.Length ? FrontEndHorses[index] : null;
	}

	internal static Horse GetHorseForFrontEndIndex(int index)
	{
		return index == 0 ? UserHorseManager.GetActiveHorse() : UserHorseManager.GetHorseByTier(index);
	}

	/// <summary>
	/// Shows each front-end horse whose horse is an adult, dressed as that horse, and hides the
	/// others; refreshFoal also reloads the barn foal.
	/// </summary>
	public void RefreshStable(bool refreshFoal)
	{
		for (int i = 0; i < FrontEndHorses.Length; i++)
		{
			Horse horse = GetHorseForFrontEndIndex(i);
			bool isAdult = horse != null && horse.lifeStage == Horse.LifeStage.ADULT;
			FrontEndHorses[i].SetActive(isAdult);
			if (isAdult)
			{
				FrontEndHorses[i].GetComponent<HorseTextureHelper>().Refresh();
			}
		}
		if (refreshFoal)
		{
			FoalManager.Instance.Refresh();
		}
	}

	public void HideJockeyPieces(GameObject horse)
	{
		SetJockeyVisible(horse, false);
	}

	/// <summary>
	/// Shows the active horse again, with its jockey, after breeding.
	/// </summary>
	public void ReenableJockey()
	{
		FrontEndHorses[0].SetActive(true);
		SetJockeyVisible(FrontEndHorses[0], true);
	}

	static void SetJockeyVisible(GameObject horse, bool isVisible)
	{
		HorseTextureHelper helper = horse.GetComponent<HorseTextureHelper>();
		helper.Shirt.SetActive(isVisible);
		helper.Cap.SetActive(isVisible);
		helper.JockeyFace.SetActive(isVisible);
	}

	#region Cameras
	void SwitchTo(Camera camera)
	{
		foreach (Camera barnCamera in new[] { MainCamera, BreedingCamera, FinalBreedingCamera, FoalFinalizeCamera, CinematicCamera })
		{
			barnCamera.enabled = barnCamera == camera;
		}
		foreach (Camera upgradeCamera in UpgradeCameras)
		{
			upgradeCamera.enabled = upgradeCamera == camera;
		}
		if (camera != null)
		{
			_lastCamera = camera;
		}
	}

	public void EnableMainCamera()
	{
		MainCamera.transform.DOKill();
		MainCamera.transform.rotation = _mainCameraRotation;
		SwitchTo(MainCamera);
	}

	/// <summary>
	/// The main camera turned to the stall horse of the tier.
	/// </summary>
	public void ShowStableCamera(int tier)
	{
		SwitchTo(MainCamera);
		LookAtHorseOfTier(tier, false);
	}

	/// <summary>
	/// Turns the main camera to the stall horse of the tier; a tier without one leaves it as it is.
	/// </summary>
	public void LookAtHorseOfTier(int tier, bool showUnlock)
	{
		GameObject horse = GetFrontEndHorseAtIndex(tier);
		if (horse != null)
		{
			MainCamera.transform.DOKill();
			MainCamera.transform.DOLookAt(horse.transform.position, 0.5f);
		}
	}

	/// <summary>
	/// The breeding camera at its first spot. Breeding (not a race season purchase) shows the
	/// active horse, unridden, beside the offers; otherwise the active horse is hidden.
	/// </summary>
	public void EnableBreedingCamera(bool showParent)
	{
		BreedingCamera.transform.DOKill();
		BreedingCamera.transform.position = _breedingCameraPosition;
		BreedingCamera.transform.rotation = _breedingCameraRotation;
		SwitchTo(BreedingCamera);
		FrontEndHorses[0].SetActive(showParent);
		if (showParent)
		{
			HideJockeyPieces(FrontEndHorses[0]);
		}
	}

	public void MoveBreedingCameraToPosTwo()
	{
		BreedingCamera.transform.DOMove(BreedingCameraPosTwo.position, 0.5f);
		BreedingCamera.transform.DORotate(BreedingCameraPosTwo.eulerAngles, 0.5f);
	}

	public void EnableFinalBreedingCamera()
	{
		SwitchTo(FinalBreedingCamera);
	}

	public void EnableFoalFinalizeCamera()
	{
		SwitchTo(FoalFinalizeCamera);
	}

	public void EnableActiveCinematicCamera()
	{
		SwitchTo(CinematicCamera);
	}

	public void EnableUpgradeCamera(UpgradeCam cam)
	{
		SwitchTo(UpgradeCameras[(int)cam]);
	}

	/// <summary>
	/// Back to the main camera if an upgrade camera is on.
	/// </summary>
	public void DisableUpgradeCameras()
	{
		if (System.Array.IndexOf(UpgradeCameras, _lastCamera) >= 0)
		{
			EnableMainCamera();
		}
	}

	/// <summary>
	/// All barn cameras off, for full-screen 2D screens; EnableLastCamera turns the last one back on.
	/// </summary>
	public void Disable3dCameras()
	{
		SwitchTo(null);
	}

	public void EnableLastCamera()
	{
		SwitchTo(_lastCamera);
	}

	public void ShowTrophyPresentation()
	{
		Disable3dCameras();
		TrophyPresentation.SetActive(true);
	}

	/// <summary>
	/// Leaving the share screen, from the trophy or the cinematic camera, returns to the main view.
	/// </summary>
	public void HideTrophyPresentation()
	{
		TrophyPresentation.SetActive(false);
		EnableMainCamera();
	}
	#endregion
}
