/*
 * Reply holding battle reports; reports is never null, it stays empty when there are none, and
 * only entries carrying a "data" field are kept.
 */
using UnityEngine;

using System.Collections.Generic;
using Tyrant.Utils;

public class GetReportsResponse : GameServiceResponse
{
	public List<DataObject> reports { get; private set; }
	
	public GetReportsResponse() : base()
	{
		reports = new List<DataObject>();
	}
	
	public GetReportsResponse(JSONObject json) : base(json)
	{
		reports = new List<DataObject>();
		if (json.HasField("battle_reports"))
		{
			foreach (JSONObject j in json.GetField("battle_reports").list)
			{
				if (j.HasField("data"))
				{
					reports.Add( new ServiceReportData(j) );
				}
			}
		}
	}
}
