/*
 * Runs one race horse: the walk to the gate, the run along its lane's waypoints with simple speed
 * and stamina physics, whipping, and the celebration after the race. SetupHorse must run before
 * WalkToGate or HorseRun, because it fills the waypoint array and the speed, acceleration and
 * stamina values that FixedUpdate reads. HorseRun sets the active flag. From then on, each fixed
 * tick accelerates the horse to its cap, switches it to decay, and moves it toward the current
 * waypoint. Whips spend stamina (_physics_cur_finish) to add speed over about 90 frames. Their
 * animations are chained through static OnRunLoop and OnWhipComplete events on the user or CPU
 * listener.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class HorseController : MonoBehaviour
{
    /// <summary>
    /// Local z where the walk-to-gate tween ends and where SnapIntoGate pins the horse.
    /// </summary>
    private const float GATE_Z_POS = 360;

    public bool IS_USER_HORSE = false;
    public Collider nose;
    public string HORSE_NAME = "Horse Name";
    public int laneNumber;
    private float _elapsed;

    /// <summary>
    /// False while the horse accelerates. It becomes true once current speed reaches top speed plus
    /// extra finish, and nothing here sets it back. Whips act only while it is true.
    /// </summary>
    private bool _isDecaying;
    private bool _isActive;
    private bool _isLeaning;
    private bool _isRaceComplete;

    /// <summary>
    /// Speeds are in world units per second, since TranslateHorse scales them by the tick's delta.
    /// Acceleration is added once per fixed tick and is not scaled by delta.
    /// </summary>
    public float _physics_cur_speed;
    public float _physics_top_speed;
    public float _physics_acceleration;

    /// <summary>
    /// Subtracted from current speed on every fixed tick once decaying. It is quartered for
    /// FULL-length races.
    /// </summary>
    private float _physics_top_speed_decay = 0.008f;
    /// <summary>
    /// Stamina pool. It starts at GetStamina() and each whip subtracts its cost. The UI shows it as
    /// a fraction of top speed.
    /// </summary>
    public float _physics_cur_finish = 1.0f;
    /// <summary>
    /// Compounding rate: each tick adds finish times this value, so a finish of 20 with a drip of
    /// 0.001 becomes 20.02.
    /// </summary>
    public float _physics_finish_drip;
    /// <summary>
    /// Raises the speed cap above top speed. Only SetHorseLeaning sets it, on the user's final
    /// turn.
    /// </summary>
    private float _physics_extra_finish;

    /// <summary>
    /// Whip tuning: the boost is the speed added per whip, the drop is the stamina cost, and the
    /// additive grows the cost after each boosted whip. At standard length the costs run 2.5, 3.45,
    /// 4.4 and so on.
    /// </summary>
    private float _physics_whip_speed_boost = 2.5f;
    private float _physics_whip_finish_drop = 2.5f;
    private float _physics_whip_finish_drop_additive = 0.95f;
    public Transform HorseTransform;
    public Animation _animation;
    public HorseTextureHelper TextureHelper;
    public Transform HelperContainer;
    private Horse _horse;

    private GameObject _horseParticles;
    public GameObject Confetti;
    public GameObject UserIndicator;
    public HorseBlanketAnimHelper BlanketAnimHelper;

    private DG.Tweening.Tweener _preRaceTween;

    /// <summary>
    /// Lane waypoints are visited in order, and the index wraps to 0 after the last one.
    /// </summary>
    private Transform[] _waypoints;
    private Transform _curwaypoint;
    private int _waypointIdx = 0;
    private Vector3 _moveDir;
    private Vector3 _moveVec;
    Quaternion _lookRotation;
    /// <summary>
    /// Roll in degrees applied to the body's look rotation: 20 while leaning, 0 otherwise.
    /// </summary>
    float zRotation = 0.0f;

    private Quaternion normalizedLookQuat;

    /// <summary>
    /// Set to waypoint index divided by waypoint count, and only when a waypoint is reached.
    /// </summary>
    private float _curRaceProgressPct = 0;

    [HideInInspector]
    public PremiumHorse MyPremiumHorse = null;
    /// <summary>
    /// Records the active state at PausePhysics, so ResumePhysics restarts only a horse that was
    /// running. Two pauses in a row overwrite it with false.
    /// </summary>
    private bool _wasActive;

    void Awake()
    {
        Mission mission = UserDataManager.Instance._activeMission;
        string particlePath = "Prefabs/HorseParticles";

        if (mission != null)
        {
            // Rain is checked first, so a rainy grass race gets the rain particles. Without a
            // mission the default prefab is used.
            if (mission.weather == RaceType.RaceWeather.RAINY)
            {
                particlePath = "Prefabs/HorseRainParticles";
            }
            else if (mission.surface == RaceType.Surface.GRASS)
            {
                particlePath = "Prefabs/HorseGrassParticles";
            }

        }

        // The instance is parented to HorseTransform with unit scale and zero offset so it follows
        // the body. HorseTransform must already be assigned when Awake runs.
        _horseParticles = Object.Instantiate(RenmeTec.AssetLoader.Load<GameObject>(particlePath));

        _horseParticles.transform.parent = HorseTransform;
        _horseParticles.transform.localScale = Vector3.one;
        _horseParticles.transform.localPosition = Vector3.zero;
    }

    private void Start()
    {

        // Particles stay hidden until QueuedParticleEnable, which HorseRun schedules.
        _horseParticles.SetActive(false);

        if (Confetti != null)
        {
            Confetti.SetActive(false);
        }
        
        if (UserIndicator != null)
        {
            UserIndicator.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        // Removing a handler that was never added is a no-op for C# events, so this is harmless
        // for user horses.
        UserHorseAnimListener.OnWhipComplete -= CpuListenForUserWhipComplete;
    }


    /// <summary>
    /// Derives speed, acceleration and stamina from the horse's attributes, picks textures, and
    /// places the horse 20 units behind the first waypoint of its lane. Needs an active mission;
    /// mission.length is read without a null check.
    /// </summary>
    public void SetupHorse(Horse horse, int laneNum, bool isUserHorse = false, bool isPremiumHorse = false)
    {
        _horse = horse;
        HORSE_NAME = horse.name;
        Mission mission = UserDataManager.Instance._activeMission;

        // Attribute 1 sets top speed and attribute 2 sets acceleration, each mapped from its
        // attribute range onto the physics range.
        _physics_top_speed = TTUtils.MapRange(_horse.attr1, Tunables.ATTR1_MIN, Tunables.ATTR1_MAX,
            Tunables.HORSE_PHYSICS_MIN_TOPSPEED, Tunables.HORSE_PHYSICS_MAX_TOPSPEED);

        _physics_acceleration = TTUtils.MapRange(_horse.attr2, Tunables.ATTR2_MIN, Tunables.ATTR2_MAX,
        Tunables.HORSE_PHYSICS_MIN_ACCEL, Tunables.HORSE_PHYSICS_MAX_ACCEL);

        // Must come after top speed is set, because stamina is derived from it. GetStamina tests
        // the IS_USER_HORSE field, not the isUserHorse parameter.
        _physics_cur_finish = GetStamina();

        // These divisions change the fields in place, so repeated setup on the same component
        // divides again. For the additive, the user horse gets 0.95/6 ≈ 0.158 and a CPU horse gets
        // 0.2375.
        if (mission.length == RaceType.RaceLength.FULL)
        {
            _physics_top_speed_decay /= 4;
            _physics_whip_speed_boost /= 4;
            if (isUserHorse == true)
            {
                _physics_whip_finish_drop /= 4;
                _physics_whip_finish_drop_additive /= 6;
            }
            else
            {
                _physics_whip_finish_drop /= 4;
                _physics_whip_finish_drop_additive /= 4;
            }
        }

        if (TextureHelper != null)
        {
            if (isUserHorse == true)
            {
                TextureHelper.SetUserHorseTextures(_horse, mission.IsReverse());
            }
            else
            {
                // These three mission types pass the fifth SetTextures flag, and a premium horse
                // passes the sixth. The returned value becomes the horse's color id.
                if (UserDataManager.Instance._activeMission.type == "championship" ||
                    UserDataManager.Instance._activeMission.type == "onlinestakes" ||
                    UserDataManager.Instance._activeMission.type == "seasonal")
                {
                    horse.horsecolor = TextureHelper.SetTextures(horse.number, true, horse.jockeycolor, false, true, false, mission.IsReverse());
                }
                else if (isPremiumHorse == true)
                {
                    horse.horsecolor = TextureHelper.SetTextures(horse.number, true, horse.jockeycolor, false, false, true, mission.IsReverse());
                    horse.breed = "hybrid";
                    // The first time a premium color appears, it is unlocked. If it differs from
                    // the active user horse's color, its PremiumHorse record is kept in
                    // MyPremiumHorse. An already unlocked color leaves MyPremiumHorse null.
                    if (!UserDataManager.Instance.userData.unlockedHorseTextures.Contains(horse.horsecolor))
                    {
                        UserDataManager.Instance.userData.AddUnlockedHorseTexture(horse.horsecolor);
                        Horse activeHorse = UserHorseManager.GetActiveHorse();
                        if (activeHorse.horsecolor != horse.horsecolor)
                        {
                            MyPremiumHorse = PremiumHorseManager.Instance.GetPremiumHorseFromId(horse.horsecolor);
                        }
                    }
                }
                else
                {
                    horse.horsecolor = TextureHelper.SetTextures(horse.number, true, horse.jockeycolor, false, false, false, mission.IsReverse());
                }
            }
        }
        else
        {
            Logger.Warning("Didn't set any horse textures, because HorseTextureHelper on " + horse.name + " is null");
        }

        laneNumber = laneNum;
        if (LaneManager.Instance != null)
        {
            LaneManager.Instance.SetHorseToLaneNumber(laneNumber, HorseTransform);
            _waypoints = LaneManager.Instance.GetLaneTransformsFromLaneNumber(laneNumber);
            // Throws if the lane has no waypoint transforms.
            _curwaypoint = _waypoints[0];
            transform.position = _curwaypoint.position;
            // The world position is set first, then 20 is added to local z, so the offset is
            // measured in the parent's space.
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + 20);
        }
        else
        {
            Logger.Error("Failed to find LaneManager.Instance for some lame ass reason. Setting up " + horse.name + " in lane " + laneNumber);
        }

        
    }

    public void ChangeLane(int lane)
    {
        if (zRotation <= 1.0f)
        {
        }
    }

    public Horse GetHorse()
    {
        return _horse;
    }

    public void HorseIdle()
    {
        _animation.clip = _animation.GetClip("idle");
        _animation.CrossFade("idle");
        _horseParticles.SetActive(false);
        // Stops FixedUpdate from moving the horse. It does not reset its speed.
        _isActive = false;
    }

    public void WalkToGate()
    {
        if (IS_USER_HORSE)
        {
            AudioManager.instance.PlayTrot();
        }
        // Trot playback speed falls in 0.5–0.7 and walk time in 2.5–5.5 s, so horses reach the
        // gate at different moments.
        float speed = 0.6f + UnityEngine.Random.Range(-0.1f, 0.1f);
        _animation["trot"].speed = speed;
        _animation.CrossFade("trot");

        float walktime = 4f + Random.Range(-1.5f, 1.5f);

        // Keeps x, drops y to 0 and moves z to the gate at a linear pace, then snaps the horse in
        // with the gate-close sound.
        _preRaceTween = transform.DOLocalMove(new Vector3(transform.localPosition.x, 0f, GATE_Z_POS), walktime).SetEase(Ease.Linear)
            .OnComplete(SnapIntoGateWithGateCloseSound);
    }

    public void SnapIntoGateWithGateCloseSound()
    {
        SnapIntoGate(true);
    }

    public void SnapIntoGate(bool playSound)
    {
        if (gameObject != null && this != null)    //  don't bother doing this if the gameObject isn't anywhere, the game scene is probably being destroyed
        {
            if (_preRaceTween != null)
            {
                //  this could get freaky, and leave the horse offscreen waiting in the gates if the leave the gates before the tween snaps the horse over, so kill the tween at this point
                _preRaceTween.Kill(false);
            }
            // Called for every horse, although only the user horse starts the trot sound.
            AudioManager.instance.StopTrot();
            if (GateManager.Instance != null)
            {
                GateManager.Instance.ShutGateAtLaneNumber(laneNumber);
            }
            // Pins the exact gate position whether or not the tween had finished.
            transform.localPosition = new Vector3(transform.localPosition.x, 0f, GATE_Z_POS);
            HorseIdle();
            // The gate-close sound plays only for onlinestakes missions, and only when the caller
            // asks for it.
            if (playSound && UserDataManager.Instance._activeMission.type == "onlinestakes")
            {
                AudioManager.instance.PlayGateClose();
            }
        }
    }

    void Gallop()
    {
        float speed = 1f;
        // Gallop playback speed lands in 0.85–1.06, so strides do not stay in sync.
        speed += UnityEngine.Random.Range(-0.15f, 0.06f);
        _animation["gallop"].speed = speed;
        _animation.CrossFade("gallop", 0.5f);
    }

    public void PausePhysics()
    {
        _wasActive = _isActive;
        _isActive = false;
    }

    public void ResumePhysics()
    {
        if (_wasActive)
        {
            _isActive = true;
        }
    }

    public void HorseRun()
    {
        nose.enabled = true;
        _isActive = true;
        Gallop();
        // Particles appear after number/10 seconds; horse number 3 waits 0.3 s.
        Invoke("QueuedParticleEnable", _horse.number / 10f);

        // FULL races hand CPU pacing to SlingshotAI and let CPUs answer user whips. Other lengths
        // run the random AiWhipCheck loop.
        if (UserDataManager.Instance._activeMission.length == RaceType.RaceLength.FULL)
        {
            if (!IS_USER_HORSE)
            {
                GetComponent<SlingshotAI>().Activate();
                // Static event. HorseDone removes this handler again, or OnDestroy for a horse left
                // before the finish, so a destroyed horse does not stay subscribed.
                UserHorseAnimListener.OnWhipComplete += CpuListenForUserWhipComplete;
            }
        }
        else
        {
            StartCoroutine(AiWhipCheck());
        }

        if (UserIndicator != null && IS_USER_HORSE == true)
        {
            UserIndicator.SetActive(true);

            // GetChild(0) requires the indicator to have at least one child.
            Transform indicatorGraphic = UserIndicator.transform.GetChild(0);
            if (indicatorGraphic != null)
            {
                UIUtils.PunchScale(indicatorGraphic.gameObject, new Vector3(0.1f, 0.1f, 0.1f));
                Renderer indicatorRenderer = indicatorGraphic.GetComponent<Renderer>();
                if (indicatorRenderer != null) {
                }
            }
        }
    }

    private void CpuListenForUserWhipComplete()
    {
        if (gameObject != null && this != null)
        {
            if (gameObject.activeSelf == true && IS_USER_HORSE == false)
            {
                // The value lies in 0–1.5, so about one call in three whips. It passes efficiency
                // 1 and a delay of 1–1.5 s, which is rand itself.
                float rand = UnityEngine.Random.Range(0, 1.50f);
                if (rand > 1.0f)
                {
                    StartCoroutine(DelayedHorseWhip(1.0f, rand));
                }
            }
        }
    }

    public void HorseDone()
    {
        nose.enabled = false;
        _isRaceComplete = true;

        if (UserIndicator != null)
        {
            UserIndicator.SetActive(false);
        }

        if (UserDataManager.Instance._activeMission.length == RaceType.RaceLength.FULL)
        {
            if (IS_USER_HORSE == false)
            {
                UserHorseAnimListener.OnWhipComplete -= CpuListenForUserWhipComplete;
            }
        }
        
        // Cuts speed by 10% once. _isActive stays true, so FixedUpdate keeps decaying and moving
        // the horse after the finish.
        _physics_cur_speed = _physics_cur_speed * 0.9f;
    }

    public void HorseWhip()
    {
        StartCoroutine(DelayedHorseWhip());
    }

    public void UserHorseWhip(float pctEfficient)
    {
        // The user's timing efficiency is scaled by the golden whip bonus before the boost.
        float efficiency = GetWhipBoostAmount(pctEfficient);
        StartCoroutine(DelayedHorseWhip(efficiency));
    }

    IEnumerator DelayedHorseWhip(float pctEfficient = 1, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        // A whip before the horse first reaches its cap does nothing. The cost is taken even when
        // it empties stamina.
        if (gameObject != null && this != null && _isDecaying)
        {
            _physics_cur_finish -= _physics_whip_finish_drop;
            // With 1.5 stamina and a 2.5 cost, finish drops to −1, so no boost is applied and the
            // cost does not grow. The whip animation is still queued, and FixedUpdate pins finish
            // to 0 on the next tick.
            if (_physics_cur_finish > 0)
            {
                StartCoroutine(DoWhipBoost(_physics_whip_speed_boost * pctEfficient));
                _physics_whip_finish_drop += _physics_whip_finish_drop_additive;
            }

            // The whip clip waits for the next run-loop event from the listener that matches this
            // horse type.
            if (IS_USER_HORSE == true)
            {
                UserHorseAnimListener.OnRunLoop += QueuedWhip;
            }
            else
            {   
                CPUHorseAnimListener.OnRunLoop += QueuedWhip;
            }
        }
    }

    IEnumerator DoWhipBoost(float boostAmt)
    {

        // The boost is spread over 90 rendered frames: a boost of 2.5 adds about 0.028 per frame.
        // It stops early once speed reaches top speed, and FixedUpdate clamps speed to top plus
        // extra finish.
        float toApply = boostAmt / 90.0f;
        float applied = 0.0f;
        bool maxed = false;

        while (applied < boostAmt && ! maxed)
        {
            applied += toApply;
            _physics_cur_speed += toApply;
            if (_physics_cur_speed >= _physics_top_speed)
            {
                maxed = true;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void QueuedWhip()
    {
        if (IS_USER_HORSE == true)
        {
            // Unsubscribes first so the handler fires once per whip, then waits for whip
            // completion to return to the gallop.
            UserHorseAnimListener.OnRunLoop -= QueuedWhip;
        }
        else
        {
            CPUHorseAnimListener.OnRunLoop -= QueuedWhip;
        }

        if (_animation != null)
        {
            _animation.CrossFade("gallop_whip", 0.1f);
            if (IS_USER_HORSE == true)
            {
                UserHorseAnimListener.OnWhipComplete += QueuedRun;
            }
            else
            {
                CPUHorseAnimListener.OnWhipComplete += QueuedRun;
            }
        }
    }

    void QueuedRun()
    {
        if (IS_USER_HORSE == true)
        {
            // One-shot like QueuedWhip: unsubscribes itself before crossfading back.
            UserHorseAnimListener.OnWhipComplete -= QueuedRun;
        }
        else
        {
            CPUHorseAnimListener.OnWhipComplete -= QueuedRun;
        }

        if (_animation != null) _animation.CrossFade("gallop", 0.1f);
    }

    void QueuedParticleEnable()
    {
        _horseParticles.SetActive(true);
    }

    IEnumerator AiWhipCheck()
    {
        // Runs only for CPU horses, while FTUEManager reports the whip button active, and outside
        // FULL races.
        if (IS_USER_HORSE == false && FTUEManager.Instance.IsWhipButtonActive() == true && UserDataManager.Instance._activeMission.length != RaceType.RaceLength.FULL)
        {
            while (this != null && gameObject != null)
            {
                float randSecs = UnityEngine.Random.Range(1.5f, 5.0f);
                yield return new WaitForSeconds(randSecs);
                if (_isActive == true && _isDecaying == true)
                {
                    // The integer overload returns 0–99. Values 26–99 pass, so each check whips
                    // with 74% chance.
                    float randChance = UnityEngine.Random.Range(0, 100);
                    if (randChance > 25)
                    {
                        HorseWhip();
                    }
                }
            }
        }
    }

    void Update()
    {
        
    }

    void FixedUpdate()
    {

        if (_isActive)
        {

            AdjustForWaypoints();

            _elapsed += Time.fixedDeltaTime;

            if (_isDecaying == true)
            {
                // Decay phase: speed falls by the decay each tick and is clamped to [5, top +
                // extra]. A horse that is not whipped never drops below 5.
                _physics_cur_speed = _physics_cur_speed - _physics_top_speed_decay;
                _physics_cur_speed = Mathf.Clamp(_physics_cur_speed,5, _physics_top_speed + _physics_extra_finish);
                if (_isLeaning)
                {
                    // Leaning refills stamina at twice the decay per tick, clamped to [0, top +
                    // extra].
                    _physics_cur_finish = _physics_cur_finish + (_physics_top_speed_decay * 2);
                    _physics_cur_finish = Mathf.Clamp(_physics_cur_finish,0, _physics_top_speed + _physics_extra_finish);
                }
            }
            else
            {

                // Acceleration phase: the acceleration is added each tick until the cap is hit.
                // Then speed is pinned to the cap and decay begins.
                if (_physics_cur_speed < _physics_top_speed + _physics_extra_finish)
                {
                    _physics_cur_speed += _physics_acceleration;
                }
                else
                {
                    _physics_cur_speed = _physics_top_speed + _physics_extra_finish;
                    if (_isDecaying == false) _isDecaying = true;
                }

            }

            // The drip compounds positive stamina each tick. Zero or negative stamina is pinned to
            // 0 and stays there unless leaning refills it.
            if (_physics_cur_finish > 0)
            {
                _physics_cur_finish = _physics_cur_finish + (_physics_cur_finish * _physics_finish_drip); 
            }
            else
            {
                _physics_cur_finish = 0;
            }

            TranslateHorse(Time.fixedDeltaTime);
        }
    }

    void AdjustForWaypoints()
    {

        if (HorseTransform != null && _curwaypoint != null)
        {
            // Advances when within 2 units of the current waypoint. With 40 waypoints, reaching
            // index 10 gives 0.25, and after the wrap the progress reads 0.
            if (Vector3.Distance(_curwaypoint.transform.position, HorseTransform.position) < 2)
            {
                _waypointIdx++;
                if (_waypointIdx > (_waypoints.Length - 1)) _waypointIdx = 0;
                _curwaypoint = _waypoints[_waypointIdx];
                _curRaceProgressPct = ((float)_waypointIdx / _waypoints.Length);
            }
        }
    }

    public float GetRaceProgress()
    {
        return _curRaceProgressPct;
    }

    public bool IsHorseLeaning()
    {
        return _isLeaning;
    }

    public void SetHorseLeaning(bool shouldLean,bool isFinalTurn = false)
    {

        // Lean state is frozen once HorseDone has run. Only changes of state act, so repeating the
        // same request does nothing.
        if (!_isRaceComplete)
        {
            if (!_isLeaning && shouldLean)
            {
                zRotation = 20.0f;
                _isLeaning = true;
            }
            else if (_isLeaning && !shouldLean)
            {
                zRotation = 0.0f;
                _isLeaning = false;
                shouldLean = false;
                if (IS_USER_HORSE && isFinalTurn) // Add extra pump if its a user and final turn
                {
                    // Tier 2 gives an extra finish of 6 and a ×1.7 whip boost, taking 2.5 to 4.25.
                    // The boost is multiplied in place on each qualifying final turn.
                    _physics_extra_finish = 4 + _horse.tier;
                    _physics_whip_speed_boost *= 1.6f + 0.05f * _horse.tier;
                }
            }
        }
    }

    void TranslateHorse(float delta)
    {
        // Moves straight toward the current waypoint by speed × delta. The direction is recomputed
        // every tick, so the path bends at each waypoint.
        _moveDir = _curwaypoint.transform.position - transform.position;
        _moveVec = _moveDir.normalized * _physics_cur_speed * delta;

        transform.position += _moveVec;

        if (HelperContainer != null)
        {
            // The helper container eases toward facing opposite the travel direction, at 2 × delta
            // per tick.
            normalizedLookQuat = Quaternion.LookRotation(-_moveDir);
            normalizedLookQuat = Quaternion.Slerp(HelperContainer.localRotation, normalizedLookQuat, 2.0f * delta);
            HelperContainer.localRotation = normalizedLookQuat;
        }

        _lookRotation = Quaternion.LookRotation(_moveDir);
        // The body faces travel direction, rolled by zRotation while leaning.
        _lookRotation *= Quaternion.Euler(0, 0, zRotation);
        HorseTransform.localRotation = Quaternion.Slerp(HorseTransform.localRotation, _lookRotation, 2.0f * delta);

        if (IS_USER_HORSE)
        {
            if (SpeedBar.Instance != null)
            {
                // Both bars are fractions of top speed, so a speed of 18 against a top speed of 20
                // shows 0.9.
                SpeedBar.Instance.SetSpeed(_physics_cur_speed / _physics_top_speed);
                StaminaBar.Instance.SetStamina(_physics_cur_finish / _physics_top_speed);
            }
        }
    }

    public void DoPostRaceCelebration()
    {
        // Only an active user horse celebrates. Confetti appears only for major and championship
        // missions.
        if (gameObject.activeSelf && IS_USER_HORSE)
        {
            if (UserIndicator != null)
            {
                UserIndicator.SetActive(false);
            }

            // there could possibly be something that shows a race was broken and this guard can be removed
            if (UserDataManager.Instance != null && UserDataManager.Instance._activeMission != null)
            {
                if (UserDataManager.Instance._activeMission.type == "major" || UserDataManager.Instance._activeMission.type == "championship")
                {
                    ShowConfetti();
                }
            }

            if (_animation != null)
            {
                _animation["gallop_celebrate"].speed = 0.6f;
                _animation.clip = _animation.GetClip("gallop_celebrate");
                _animation.Play();
            }

            if (_horseParticles != null)
            {
                _horseParticles.SetActive(false);
            }

            SetHorseLeaning(false);
        }
    }

    public void ShowConfetti()
    {
        if (Confetti != null)
        {
            Confetti.SetActive(true);
        }
    }

    public float GetWhipBoostAmount(float origEfficiency)
    {
        float whipEff = origEfficiency;
        if (IS_USER_HORSE && AwardItemManager.IsAwardItemEquipped(AwardItem.GOLDEN_WHIP))
        {
            // The golden whip adds 10%: an efficiency of 0.8 becomes 0.88.
            whipEff *= 1.1f;
            Logger.Info("MODIFIED WHIP! " + whipEff, "orange");
        }
        return whipEff;
    }

    public float GetStamina()
    {
        float stamina = _physics_top_speed;
        // The golden saddle lifts starting stamina by 10% over top speed.
        if (IS_USER_HORSE && AwardItemManager.IsAwardItemEquipped(AwardItem.GOLDEN_SADDLE))
        {
            stamina *= 1.1f;
            Logger.Info("MODIFIED STAMINA! " + stamina, "orange");
        }
        return stamina;
    }

    public void SetAccelerationMod(float startMeterMod)
    {
        // The change is applied in place and compounds on repeated calls. An acceleration of 0.5
        // with a mod of 1.2 gives 0.6, and 0.66 with the golden reins.
        _physics_acceleration *= startMeterMod;
        if (IS_USER_HORSE && AwardItemManager.IsAwardItemEquipped(AwardItem.GOLDEN_REINS))
        {
            _physics_acceleration *= 1.1f;
            Logger.Info("MODIFIED ACCEL! " + _physics_acceleration, "orange");
        }
    }

}
