/*
 * Shows the player's foal in the scene and turns a tap on it into a move to the foal training
 * screen. CheckForFoal asks UserHorseManager for a foal and then either spawns the model through
 * LoadFoalPrefab or destroys the current one, so it can be called again safely. Update passes taps
 * to DoFoalTap, which goes on only while _isClickable, a flag set by the popup methods. The birth
 * and grow-up sequences tween the model along a path and end in SetupFoalChill, and
 * GraduateFoalToAdult updates the horse data and then runs CheckForFoal again.
 */
using UnityEngine;
using DG.Tweening;

public class FoalManager : MonoBehaviour
{
	public static FoalManager Instance;
	public GameObject FoalPrefab;
	public RotateAround Rotator;

	[Header("Spawn position stuff")]
	public Transform SpawnPos;
	public Transform EndPos;

	public GameObject FoalPoppitPrefab;
	public GameObject FoalLookTarget;
	
	public delegate void FoalTappedHandler();
	public delegate void FoalToAdultHandler(Horse adultHorse);

	public static event FoalTappedHandler OnFoalTapped;
	public static event FoalToAdultHandler OnFoalToAdult;
	
	FoalPoppitComponent _foalPoppit;
	GameObject _activeFoal;
	HorseTextureHelper _foalTextureHelper;
	HorseAnimationHelper _animationHelper;
	/// <summary>
	/// True only after ShowFoalPoppitIfExists reports a visible popup; DoFoalTap and HideFoalPoppit
	/// clear it, so one tap leads to one screen change.
	/// </summary>
	bool _isClickable;

	void Awake()
	{
		Instance = this;
		FoalLookTarget.SetActive(false);
	}

	public void Refresh()
	{
		CheckForFoal();
	}
	
	public void ShowFoalPoppitIfExists()
	{
		_isClickable = _foalPoppit.ShowIfFoalExists();
	}

	public void HideFoalPoppit()
	{
		_isClickable = false;
		_foalPoppit.Hide();
	}

	void Start()
	{
		CheckForFoal();
		
		var poppitInScene = GameObject.Find("FoalPoppit");
		if (poppitInScene == null)
		{
			poppitInScene = Instantiate(FoalPoppitPrefab);
			poppitInScene.transform.SetParent(ScreenManager.Instance.ScreenParentPopup);
			TTUtils.ResetToZero(poppitInScene.transform);
			poppitInScene.name = "FoalPoppit";
		}
		
		if (poppitInScene != null)
		{
			_foalPoppit = poppitInScene.GetComponent<FoalPoppitComponent>();
			if (_foalPoppit != null)
			{
				_foalPoppit.Hide();
			}
		}
	}

	void RunAround()
	{
		Rotator.StartRotate();
		_animationHelper.GoToTrot();
	}

	void Update()
	{
		if (Input.GetMouseButtonDown(0))
		{
			if (_activeFoal == null || Camera.main == null)
			{
				return;
			}

			//shoot a ray
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		
			if (Physics.Raycast(ray, out hit))
			{
				// A tap counts only when the ray's first hit is a collider on this manager's own
				// GameObject.
				if (hit.collider.gameObject == gameObject)
				{
					DoFoalTap();	
				}
			}
		}
	}

	public void DoFoalTap()
	{
		if (_isClickable)
		{
			AudioManager.instance.PlayButtonSound();
			if (OnFoalTapped != null)
			{
				OnFoalTapped();
				Logger.Debug("I'm a little horse and I was clicked!");
			}
			// Cleared before the delayed switch, so further taps in the next 0.1 seconds play the
			// baby neigh instead of queuing another screen change.
			_isClickable = false;
			_foalPoppit.Punch();
			// Invoke finds the method by its name string, so GoToFoalTraining must keep this name.
			Invoke("GoToFoalTraining", 0.1f);
		}
		else
		{
			AudioManager.instance.PlayBabyNeigh();
		}
	}

	void GoToFoalTraining()
	{
		_foalPoppit.Hide();
		ScreenManager.Instance.InitializeNewScreen(Screens.SCREEN_FOALTRAINING, ScreenTweens.TWEEN_LEFT);
	}

	public void CheckForFoal(bool isBirth = false)
	{
		var horse = UserHorseManager.GetFoalIfExists();
		
		if (horse != null)
		{
			LoadFoalPrefab(horse, isBirth);
			
			FoalLookTarget.SetActive(true);
		}
		else
		{
			if (_activeFoal != null)
			{
				Destroy(_activeFoal.gameObject);
				_activeFoal = null;
				
				FoalLookTarget.SetActive(false);
			}
		}
	}

	public void LoadFoalPrefab(Horse horse, bool isBirth = false)
	{
		// Does nothing while a foal model exists, so a birth call for a foal already shown plays
		// no sequence.
		if (_activeFoal == null)
		{
			FoalLookTarget.SetActive(true);
			
			GameObject foalInstance = Instantiate(FoalPrefab);
			foalInstance.transform.SetParent(transform);
			TTUtils.ResetToZero(foalInstance.transform);
		
			_activeFoal = foalInstance;

			_foalTextureHelper = _activeFoal.GetComponent<HorseTextureHelper>();
			_foalTextureHelper.frontEndIndex = horse.tier;
			_foalTextureHelper.SetUserHorseTextures(horse, false);
			
			_animationHelper = _activeFoal.GetComponent<HorseAnimationHelper>();
			
			if (isBirth)
			{
				DoFoalBirthSequence();
			}
			else
			{
				SetupFoalChill();
			}
		}
	}

	public void GraduateFoalToAdult()
	{
		var horse = UserHorseManager.GetFoalIfExists();
		if (horse != null)
		{
			// Marks adulthood and stamps the current time as the adult date; the current
			// attributes become the minimums before ComputeMaxAttributeValues runs.
			horse.lifeStage = Horse.LifeStage.ADULT;
			horse.adultDate = TTDateTime.Now;
			
			horse.minAttr1 = horse.attr1;
			horse.minAttr2 = horse.attr2;
			horse.minAttr3 = horse.attr3;
			horse.minAttr4 = horse.attr4;
			
			horse.ComputeMaxAttributeValues();
			
			TTAnalyticsManager.Instance.TrackFoalToAdult(horse);
			
			Helpers.CheckForRegionUnlock();

			if (OnFoalToAdult != null)
			{
				OnFoalToAdult(horse);
				
				// This analytics event is sent only when something is subscribed to OnFoalToAdult.
				TTAnalyticsManager.Instance.TrackCustomEvent(TTAMEventType.Info, "foal", "finalized");
			}

			//open training last
			FoalTrainingManager.Instance.UnlockAll();

			// Removes the foal model if UserHorseManager no longer reports a foal after the stage
			// change.
			CheckForFoal();
			
			PhotoFinish.Storage.PersistentData.SetDirty(false);
		}
		else
		{
			Logger.Error("OH NO, NO FOAL EXISTS TO GRADUATE????");
		}
	}

	public double GetPercentageTilAdulthood(out System.TimeSpan timeTilAdult)
	{
		double pct = 1.0;
		
		var horse = UserHorseManager.GetFoalIfExists();
		timeTilAdult = new System.TimeSpan();
		if (horse != null)
		{
			System.TimeSpan total = horse.adultDate - horse.bornDate;
			timeTilAdult = horse.adultDate - TTDateTime.Now;
			// Share of the growth period elapsed. For example, born at 0 s, adult at 100 s and now
			// at 25 s leaves 75 s, so pct is 1 − 75/100 = 0.25. Past the adult date pct exceeds 1,
			// and with no foal the method returns 1 and a zero span.
			pct = 1.0 - (timeTilAdult.TotalSeconds / total.TotalSeconds);
		}

		return pct;
	}

	public void SetupFoalChill()
	{
		AudioManager.instance.StopTrot();
		AudioManager.instance.PlayNeighSnort();
		_animationHelper.GoToIdle();
	}

	public void DoFoalBirthSequence()
	{
		_activeFoal.transform.position = SpawnPos.position;
		// Turns the foal only around Y over 1.5 s while the 4.5 s linear walk runs;
		// WalkSequenceTwo then snaps it to EndPos and stops the trot sound.
		_activeFoal.transform.DOLookAt(EndPos.position, 1.5f, AxisConstraint.Y);
		
		_animationHelper.GoToTrot();
		
		AudioManager.instance.PlayTrot();
		
		_activeFoal.transform.DOMove(EndPos.position, 4.5f).SetEase(Ease.Linear).OnComplete(WalkSequenceTwo);
	}

	void WalkSequenceTwo()
	{
		_activeFoal.transform.position = EndPos.position;
		SetupFoalChill();
	}

	public void DoFoalGrowupSequence()
	{
		Vector3 goalPos = BarnHelpers.Instance.FoalFinalizePos.position;
		
		// Starts the foal 10 units back along world Z from the final spot, so the 3.5 s linear
		// tween walks it into place.
		Vector3 goalPlusZ = new Vector3(goalPos.x, goalPos.y, goalPos.z - 10);
		_activeFoal.transform.position = goalPlusZ;
		_activeFoal.transform.rotation = BarnHelpers.Instance.FoalFinalizePos.rotation;

		_animationHelper.GoToTrot();
		
		AudioManager.instance.PlayTrot();
		
		_activeFoal.transform.DOMove(goalPos, 3.5f).SetEase(Ease.Linear).OnComplete(OnGrowupSequenceTwo);
	}

	void OnGrowupSequenceTwo()
	{
		_activeFoal.transform.position = BarnHelpers.Instance.FoalFinalizePos.position;
		SetupFoalChill();
	}
}
