/*
 * Fills a swipe grid with fusions after clearing its old data. Researched fusions come first, and
 * within each group a higher getOrder value comes first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Tyrant.Utils;

public class FusionGrid : SwipeGrid
{
    public int Rarity = 0;

    public void LoadFusions(List<ServiceFusionData> fusions) {
        EmptyData();
        List<Tyrant.Utils.DataObject> listItems = new List<Tyrant.Utils.DataObject>();  
        foreach(var fusion in fusions) {
            listItems.Add(fusion);
        }
        listItems.Sort((Tyrant.Utils.DataObject i1, Tyrant.Utils.DataObject i2) => {
            ServiceFusionData f1 = (ServiceFusionData)i1;
            ServiceFusionData f2 = (ServiceFusionData)i2;
            if (f1.isResearched != f2.isResearched) {
                // Comparing f2 to f1 puts true before false, so researched fusions lead.
                return f2.isResearched.CompareTo(f1.isResearched);
            }
            return f2.getOrder().CompareTo(f1.getOrder());
        });
        RefreshData(listItems);
    }
}
