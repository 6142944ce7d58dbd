/*
 * Serializable row of name parts, with static helpers that build random names. GetRandomName fills
 * five static lists once from Data.RandomNames and picks a surname. It then picks a name form
 * weighted by how many full names that form can produce, so each combination is about equally
 * likely. m_Random is shared with GetRandom, and whichever runs first seeds it.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using ELMEREX;

[System.Serializable]
public class config_random_names {
	public int id;
	public string family_name;
	public string male_name1;
	public string male_name2;
	public string female_name1;
	public string female_name2;
	
	static private List<string> FList = new List<string>();
	static private List<string> MN1 = new List<string>();
	static private List<string> MN2 = new List<string>();
	static private List<string> FN1 = new List<string>();
	static private List<string> FN2 = new List<string>();
	private static System.Random m_Random;
	
	/// <summary>
	/// Seeds from milliseconds since the Unix epoch (the epoch converted to local time), cut to
	/// int, and discards the first value. Next(min, max + 1) makes max inclusive: GetRandom(1, 6)
	/// yields 1 to 6. If max is int.MaxValue, max + 1 wraps and Next throws.
	/// </summary>
	public static int GetRandom(int min, int max)
	{
		if (m_Random == null)
		{
			DateTime st = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
			var datatime = (DateTime.Now.Ticks - st.Ticks) / 10000;
			m_Random = new System.Random((int)datatime);
			m_Random.Next();
			
		}
		return m_Random.Next(min, max + 1);
	}
	
	/// <summary>
	/// A sex of -1 or 1 gives the male forms; any other value gives the female forms.
	/// </summary>
	public static string GetRandomName(int sex = -1){
		// The lists stay cached across calls and are filled only while FList is empty. Empty
		// fields are skipped, so the five lists can differ in length.
		if (FList.Count == 0){
			foreach (var info in Data.RandomNames.Values){
				if (m_Random == null){
					var datatime = DateTime.Now.Ticks;
					m_Random = new System.Random((int)datatime);
					m_Random.Next();
				}
				if(!String.IsNullOrEmpty(info.family_name)){
					FList.Add(info.family_name);
				}
				if(!String.IsNullOrEmpty(info.male_name1)){
					MN1.Add(info.male_name1);
				}
				if(!String.IsNullOrEmpty(info.male_name2)){
					MN2.Add(info.male_name2);
				}
				if(!String.IsNullOrEmpty(info.female_name1)){
					FN1.Add(info.female_name1);
				}
				if(!String.IsNullOrEmpty(info.female_name2)){
					FN2.Add(info.female_name2);
				}
			}
		}

		int indexF = m_Random.Next(0, FList.Count);
		int type = 0;
		string FristName = String.Empty;
		string Name1 = String.Empty;
		string Name2 = String.Empty;
		// The surname is picked before any branch. FList must be non-empty, or indexing it throws.
		FristName = FList[indexF];
		if (sex == -1){
			// Example: FList 2, MN1 3, MN2 4 gives max = 2*(3+12) = 30 and temp1 = 6. Type 1
			// (surname + MN1) then has a 6 in 30 chance, and type 2 (MN2 + surname + MN1) covers
			// the rest.
			int max = FList.Count * (MN1.Count + MN2.Count * MN1.Count);
			int temp1 = FList.Count * MN1.Count;
			int temp2 = FList.Count * MN2.Count * MN1.Count;
			
			int num3 = m_Random.Next(0, max);
			if (num3 < temp1){
				type = 1;
			}
			else{
				type = 2;
			}
			if (type == 1){
				
				indexF = m_Random.Next(0, MN1.Count);
				Name1 = MN1[indexF];
				Name2 = FristName + Name1;
				
			}
			else if (type == 2){
			
				indexF = m_Random.Next(0, MN2.Count);
				Name2 = MN2[indexF];
				Name2 += FristName;
				indexF = m_Random.Next(0, MN1.Count);
				Name2 += MN1[indexF];
			}
		}
		else if (sex == 1){
			// Same weighting and forms as sex == -1.
			int max = FList.Count * (MN1.Count + MN2.Count * MN1.Count);
			int temp1 = FList.Count * MN1.Count;
			int temp2 = FList.Count * MN2.Count * MN1.Count;
			int num3 = m_Random.Next(0, max);
			if (num3 < temp1){
				type = 1;
			}
			else{
				type = 2;
			}
			
			if (type == 1){
				indexF = m_Random.Next(0, MN1.Count);
				Name1 = MN1[indexF];
				Name2 = FristName + Name1;
			}
			else if (type == 2){
				indexF = m_Random.Next(0, MN2.Count);
				Name2 = MN2[indexF];
				Name2 += FristName;
				indexF = m_Random.Next(0, MN1.Count);
				Name2 += MN1[indexF];
			}
		}
		else{
			// Example: FList 2, FN1 3, MN2 4, FN2 5 gives temp1 6, temp2 24, temp3 30, and max 60.
			// The three ranges together cover every value below max.
			int max = FList.Count * (FN1.Count + MN2.Count * FN1.Count + FN2.Count * FN1.Count);
			int temp1 = FList.Count * FN1.Count;
			int temp2 = FList.Count * MN2.Count * FN1.Count;
			int temp3 = FList.Count * FN2.Count * FN1.Count;
			
			int num3 = m_Random.Next(0, max);
			if (num3 < temp1){
				type = 1;
			}
			else if (num3 < temp1+temp2){
				type = 2;
			}
			else if (num3 < temp1 + temp2 + temp3){
				type = 3;
			}
			
			// Type 1 is surname + FN1, type 2 is MN2 + surname + FN1, and the else branch (type 3)
			// is FN2 + surname + FN1.
			if (type == 1){
				indexF = m_Random.Next(0, FN1.Count);
				Name2 = FristName + FN1[indexF];
			}
			else if (type == 2){
				indexF = m_Random.Next(0, MN2.Count);
				Name2 = MN2[indexF];
				Name2 += FristName;
				indexF = m_Random.Next(0, FN1.Count);
				Name2 += FN1[indexF];
			}
			else{
				indexF = m_Random.Next(0, FN2.Count);
				Name2 = FN2[indexF];
				Name2 += FristName;
				indexF = m_Random.Next(0, FN1.Count);
				Name2 += FN1[indexF];
			}
		}

	
		return Name2;
	}
	
	
	//获取中文个数
	private static int GetChineseCount(string input)
	{
		int i_count = 0;
		// Each character is tested on its own against the CJK range U+4E00 to U+9FA5. For example,
		// "ab中" counts 1.
		System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex("^[\u4E00-\u9FA5]{0,}$");
		for (int i = 0; i < input.Length; i++)
		{
			if (regex.IsMatch(input[i].ToString()))
				i_count++;
		}
		
		return i_count;
	}
}
