/*
 * Drives a legacy Animation component. On Start it cross-fades to the frozen idle clip unless
 * GoToTrot ran first and cleared that flag, and GoToIdle skips its cross-fade while "idle" is
 * already playing.
 */
using UnityEngine;

public class HorseAnimationHelper : MonoBehaviour {
	public Animation horseAnimation;
    private bool _frozenIdleOnStart = true;

	void Start() {
        if (this._frozenIdleOnStart) {
            GoToFrozenIdle();
        }
	}

    public void GoToFrozenIdle() {
        horseAnimation.CrossFade("Idle_05", 0.5f);
    }

	public void GoToTrot() {
        this._frozenIdleOnStart = false;
		horseAnimation.Play("trot", PlayMode.StopAll);
	}

	public void GoToIdle() {
		if (!horseAnimation.IsPlaying("idle")) {
			horseAnimation.CrossFade("idle", 0.3f);
		}
	}
}
