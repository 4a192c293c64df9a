/*
 * Static utilities for 2D segment intersection, Unix-epoch timestamps with a debug offset,
 * countdown text, grid snapping and building display names. GetTimeLeftUntil and WhenHappened both
 * compute a seconds difference and pass it through GetTimeLeft to GameViewBehaviour.FormatTime.
 */
using System;
using UnityEngine;

public static class Helper  {
	/// <summary>
	/// Seconds added to the real clock by GetDebuggedTimestamp, which GetTimeLeftUntil uses;
	/// WhenHappened ignores this offset.
	/// </summary>
	public static double debugJumpedTime = 0;

	public static bool DoLinesIntersect(Vector3 L1P1, Vector3 L1P2, Vector3 L2P1, Vector3 L2P2)
	{
		Vector3 unused;
		unused = new Vector3 ();
		return DoLinesIntersect (L1P1, L1P2, L2P1, L2P2, ref unused);
	}

	/// <summary>
	/// Tests segments L1P1-L1P2 and L2P1-L2P2 using only x and y. Parallel or collinear segments
	/// give a zero determinant and return false. E.g. (0,0)-(2,0) against (1,-1)-(1,1) gives
	/// determinant 4 and ua = ub = 0.5, so the point is (1,0).
	/// </summary>
	public static bool DoLinesIntersect(Vector3 L1P1, Vector3 L1P2, Vector3 L2P1, Vector3 L2P2, ref Vector3 ptIntersection) 
	{
		float fDeterminant = (L2P2.y - L2P1.y) * (L1P2.x - L1P1.x) - (L2P2.x - L2P1.x) * (L1P2.y - L1P1.y);
		float fNumerator1  = (L2P2.x - L2P1.x) * (L1P1.y - L2P1.y) - (L2P2.y - L2P1.y) * (L1P1.x - L2P1.x);
		float fNumerator2  = (L1P2.x - L1P1.x) * (L1P1.y - L2P1.y) - (L1P2.y - L1P1.y) * (L1P1.x - L2P1.x);
	
		if(fDeterminant == 0)
			return false;
				
		float ua = fNumerator1 / fDeterminant;
		float ub = fNumerator2 / fDeterminant;
					
		if(( ua >= 0 && ua <= 1 )&&( ub >= 0 && ub <= 1 ))
		{
			ptIntersection.x = L1P1.x + ua * (L1P2.x - L1P1.x);
			ptIntersection.y = L1P1.y + ua * (L1P2.y - L1P1.y); 	
			// A crossing within 0.1 of either end of the first segment counts as no intersection,
			// although ptIntersection has already been written.
			if(Vector3.Distance(ptIntersection,L1P1) < .1f || Vector3.Distance(ptIntersection,L1P2) < .1f) {
				return false;
			}
			return true;
		}
		return false;
	}

	public static double GetDebuggedTimestamp()
	{
		return GetTimestamp() + debugJumpedTime;
	}

	public static double GetTimestamp()
	{
		return (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
	}

	public static string GetTimeLeftUntil(double timestamp)
	{
		return GetTimeLeft(timestamp - GetDebuggedTimestamp());
	}

	public static string GetTimeLeft(double seconds)
	{
		return GameViewBehaviour.FormatTime(Mathf.RoundToInt((float)seconds), false);
	}

	public static Vector3 MousePosOnGrid() 
	{
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		var mask = 1 << LayerMask.NameToLayer("Grid");
		var hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity, mask);
		return hit.point;
	}
		
	public static string GetBuildingName(BuildingPiece.BuildingType type) {
		switch(type) {
		case BuildingPiece.BuildingType.ALCHEMIST:
			return "Alchemist";
		case BuildingPiece.BuildingType.ARCHERS_TOWER:
			return "Archer's tower";
		case BuildingPiece.BuildingType.ARMORY:
			return "Armory";
		case BuildingPiece.BuildingType.GOLD_GENERATOR:
			return "Gold generator";
		case BuildingPiece.BuildingType.GOLD_STORAGE:
			return "Gold storage";
		case BuildingPiece.BuildingType.MANA_GENERATOR:
			return "Mana generator";
		case BuildingPiece.BuildingType.MANA_STORAGE:
			return "Mana storage";
		case BuildingPiece.BuildingType.SLEEPING_QUARTERS:
			return "Sleeping quarters";
		case BuildingPiece.BuildingType.THRONE_ROOM:
			return "Throne room";
		}
		// Types without a case fall back to the enum name.
		return type.ToString();
		
	}

	public static bool IsClose(float first, float sec) 
	{
		return Mathf.Abs(first-sec)<.1f;
	}

	public static Vector3 RoundPositionToGrid(Vector3 worldPos, Vector2 offset = default(Vector2)) {
		// Clamping a value between its own floor and ceiling returns it unchanged, so x0 and y0
		// are -1 for whole coordinates and 1 otherwise.
		var x = Mathf.Clamp(worldPos.x, Mathf.Floor(worldPos.x), Mathf.Ceil(worldPos.x));
		var x0 = x==Mathf.Floor(worldPos.x)?-1:1;
		var y = Mathf.Clamp(worldPos.y, Mathf.Floor(worldPos.y), Mathf.Ceil(worldPos.y));
		var y0 = y==Mathf.Floor(worldPos.y)?-1:1;
	
		// Snaps to the nearest even coordinate and then shifts by offset. E.g. (3.4, 2.0) with
		// offset (0.5, 0.5) gives (4.5, 1.5). Mathf.Round sends halves to the even integer.
		return new Vector3(Mathf.Round(worldPos.x / 2) * 2 + x0 * offset.x, Mathf.Round(worldPos.y / 2) * 2 + y0 * offset.y, 0);
			                   
	}

	public static double LongMillisecondsToDoubleSeconds(long longTimestamp)
	{
		// The fractional second is kept, e.g. 1500 ms becomes 1.5 s.
		var t = longTimestamp / 1000.0;
		return t;
	}

	public class TimeToWait {
		public int days, hours, minutes, seconds;

		public TimeToWait() {
			
		}

		public int ToInt() {
			// E.g. 1 day, 2 hours, 3 minutes and 4 seconds gives 93784.
			return seconds + minutes*60 + hours*60*60 + days*24*60*60;
		}
	}

	public static string WhenHappened(double timestamp)
	{
		return GetTimeLeft(GetTimestamp()-timestamp);
	}
}
