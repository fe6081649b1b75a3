/*
 * Holds static game tables. unitInfo has one row per unit type with speed, life, attack and gold
 * value. unitUpgradeIdx maps each type to the upgradeLevel slot that sets its count. Number2String
 * abbreviates values above 1000 with truncation (2,500,000 gives 2M) and returns an empty string
 * otherwise.
 */
using UnityEngine;

public class Define : MonoBehaviour {
	public static int[] unitUpgradeIdx = new int[]{ 3, 4, 5, 6, 7, 8, 9, 11, 12, 13 }; //index 10 = spin tutorial
	//speed / life / atk / gold(high is better)
	public static float[,] unitInfo = new float[,] {
	{ 1.0f, 3.0f, 1.0f, 1, },
	{ 0.7f, 6.0f, 1.0f, 2, },
	{ 1.0f, 3.0f, 2.0f, 4, },
	{ 2.0f, 3.0f, 1.0f, 8, },
	{ 2.0f, 3.0f, 2.0f, 12, },
	{ 3.0f, 3.0f, 3.0f, 16, },
	{ 1.4f, 9.0f, 1.0f, 20, },
	{ 1.0f, 6.0f, 0.0f, 24, },
	{ 2.0f, 3.0f, 2.0f, 24, },
	{ 1.0f, 5.0f, 5.0f, 28, },
	};
	
	public static string Number2String( ulong value ) {
		string str = string.Empty;

		if( value > 1000000000 ) {
			str = value/1000 / 1000 / 1000 + "B";
		} else if( value > 1000000 ) {
			str = value/1000 / 1000 + "M";
		} else if( value > 1000 ) {
			str = value/1000 + "K";
		}
		
		return str;
	}
}
