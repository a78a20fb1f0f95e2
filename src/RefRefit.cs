/*
 * Holds one row of refit table data. LoadByLine reads each column by name from the row's string
 * dictionary through the base class getters, and RefitType is parsed as an enum. GetRef looks rows
 * up by integer key in the static cacheMap.
 */
using System.Collections.Generic;
using UnityEngine;
public class RefRefit : RefBase
{
	public static Dictionary<int, RefRefit> cacheMap = new Dictionary<int, RefRefit> ();
	public int RefitID;
	public string Des;
	public RefitType RefitType;
	public float AdditionNum;
	public float BasePrice;
	public float CostMul;
	public int MaxLevel;
	public int UnlockLevel;
	public int ViewLevel;
	public int AddLevel;
	public override string GetFirstKeyName()
	{
		// Returns the column name "RefitID".
		return "RefitID";
	}
	public override void LoadByLine (Dictionary<string, string> _value, int _line)
	{
		base.LoadByLine (_value, _line);
		 RefitID = GetInt("RefitID");
		 Des = GetString("Des");
		 RefitType = (RefitType)GetEnum("RefitType", typeof(RefitType));
		 AdditionNum = GetFloat("AdditionNum");
		 BasePrice = GetFloat("BasePrice");
		 CostMul = GetFloat("CostMul");
		 MaxLevel = GetInt("MaxLevel");
		 UnlockLevel = GetInt("UnlockLevel");
		 ViewLevel = GetInt("ViewLevel");
		 AddLevel =GetInt ("AddLevel");
	}
	public static RefRefit GetRef(int itemID)
	{
		var refRefit = default(RefRefit);
		if (cacheMap.TryGetValue(itemID, out refRefit))
			return refRefit;
		// On a miss, TryGetValue leaves refRefit null, so an unknown key logs an error and returns
		// null.
		if (refRefit == null)
			Debug.LogError("error RefRefit key:" + itemID);
		return refRefit;
	}
}
