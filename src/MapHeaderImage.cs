/*
 * Picks the header background sprite for a race type and decides whether the sub-background and
 * country flag show. Awake swaps every sprite name for its New variant when isNewSize is set, so
 * isNewSize has to be set before Awake runs. SetFlag chooses the flag sprite from a region index,
 * but only SetImage's championship case turns the flag on.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapHeaderImage : MonoBehaviour{
	public UISprite BG;
	public UISprite SubBG;
	public UISprite Flag;
	public bool isNewSize;

	private static Dictionary<string, int> type2idx = new Dictionary<string, int>() {
		{"onlinestakes", 0},
		{"major", 1},
		{"championship", 2},
		{"training", 3}
	};

	private string CircuitSpriteName = "RacePanelImage";
	private string OnlineStakesSpriteName = "OnlineStakesRacePanelImage";
	private string MajorSpriteName = "MajorRacePanelImage";
	private string ChampionSpriteName = "ChampionRaceHeader";

    void Awake()
    {
        if (isNewSize)
        {
            CircuitSpriteName = "RacePanelImageNew";
            OnlineStakesSpriteName = "OnlineStakesRacePanelImageNew";
            MajorSpriteName = "MajorRacePanelImageNew";
            ChampionSpriteName = "ChampionRaceHeaderNew";
        }
    }

	public void SetFlag(int idx){
		Flag.spriteName = TTCountry.GetSpriteNameFromCountry(TTCountry.GetCountryFromRegion(idx));
	}

	public void SetImage(string raceType){
		// Flag and SubBG are switched off first so each case only enables what it needs; seasonal
		// and training reuse the major art without a flag, and any unknown type falls back to the
		// circuit art with SubBG.
		Flag.enabled = false;

        SubBG.enabled = false;

		switch (raceType){
			case "circuit"	       : BG.spriteName = CircuitSpriteName;       SubBG.enabled = true; break;
			case "onlinestakes"    : BG.spriteName = OnlineStakesSpriteName;  break;
			case "major"	       : BG.spriteName = MajorSpriteName;         break;
			case "championship"    : BG.spriteName = ChampionSpriteName; Flag.enabled = true; break;
			case "seasonal"        : BG.spriteName = MajorSpriteName;         Flag.enabled = false; break;
			case "training"        : BG.spriteName = MajorSpriteName;         Flag.enabled = false; break;
            default                : BG.spriteName = CircuitSpriteName;       SubBG.enabled = true; break;
		}
	}

	void Update(){
	}
}
