/*
 * Enumerates match states; UNKNOWN and UNINITIALIZED are negative, so FILLING is zero and is the
 * default value.
 */
using UnityEngine;

public enum Net_Match_Status
{
	UNKNOWN = -2,
	UNINITIALIZED = -1,
	FILLING,
	WAITING_FOR_YOUR_ORDERS,
	WAITING_FOR_OTHERS,
	WAITING_FOR_YOU_TO_EXECUTE,
	MATCH_OVER_UNVERIFIED,
	MATCH_OVER_VERIFIED
}
