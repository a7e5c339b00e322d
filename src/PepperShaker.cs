/*
 * Parses First from the first character of the pepper data, and Second from the next two
 * characters.
 */
using UnityEngine;

public class PepperShaker {

	public static int First;
	public static int Second;

	public static void Initialize(){
		First = int.Parse(GameData.GetPepperData().Substring(0,1));
		Second = int.Parse(GameData.GetPepperData().Substring(1,2));
	}

}
