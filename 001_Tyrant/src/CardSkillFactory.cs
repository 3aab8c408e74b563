using System.Collections.Generic;
using Tyrant.Data;

/// <summary>
/// Knows every skill type id, as SkillTypeMapper last read them, ordered by Order.
/// </summary>
public static class CardSkillFactory
{
	static List<string> _skillIDs = new List<string>();

	public static void SetSkillTypes(List<SkillType> types)
	{
		var sorted = new List<SkillType>(types);
		sorted.Sort((a, b) => a.Order != b.Order ? a.Order.CompareTo(b.Order) : string.CompareOrdinal(a.SkillTypeID, b.SkillTypeID));
		_skillIDs = sorted.ConvertAll(t => t.SkillTypeID);
	}

	public static string[] GetSkillIDs()
	{
		return _skillIDs.ToArray();
	}
}
