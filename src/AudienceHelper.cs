/*
 * Keeps the crowd out of step: every child Animation loops a randomly chosen clip from the list,
 * starting at a random time within its first three seconds.
 */
using UnityEngine;

public class AudienceHelper : MonoBehaviour 
{

	string[] clipNames = 
	{
		"idle",
		"applause",
		"applause2",
		"celebration",
		"celebration2",
		"celebration3",

	};
	// Use this for initialization
	void Start() 
	{
		Animation[] animations = gameObject.GetComponentsInChildren<Animation>();

		foreach (Animation anim in animations)
		{
			var clipName = clipNames[Random.Range(0,clipNames.Length)];
			anim.wrapMode = WrapMode.Loop;
			anim.CrossFade(clipName);
			anim[clipName].time = Random.Range( 0f,3f);
		}
	}

}
