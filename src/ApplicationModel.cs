/*
 * Static fields, shared by the whole process, hold the selected game type, table and room IDs, and
 * a bonus coin amount with its message.
 */
using UnityEngine;

public class ApplicationModel : MonoBehaviour {

	public static int gameTypeSelected;
	public static string tableIDSelected = string.Empty;
	public static string roomIDSelected = string.Empty;
	public static long bonusCoin;
	public static string messageBonusCoin = string.Empty;
}
