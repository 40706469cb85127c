/*
 * Holds a pool of draggable shapes plus links to other pools. Each wave can move to a linked pool,
 * and the pool's non-round subset is rebuilt whenever it is picked.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class EndlessModeSet : ScriptableObject {

    public List<ObjectUIHandle> dragables = new List<ObjectUIHandle>();
    public List<EndlessModeSet> connectedSets = new List<EndlessModeSet>();
    public List<ObjectUIHandle> notRoundDragables = new List<ObjectUIHandle>();

    /// <summary>
    /// With no links, returns itself without rebuilding its list.
    /// </summary>
    public EndlessModeSet GetRandomConnectedSet()
    {
        if(connectedSets.Count > 0 )
        {
            var set = connectedSets.GetRandomElement();
            set.InitializeDragablesGroups();
            return set;
        }
        else
        {
            return this;
        }
    }

    public void InitializeDragablesGroups()
    {
        // Clearing first keeps repeated calls from duplicating entries.
        notRoundDragables.Clear();
        foreach (var d in dragables)
        {
            if(!d.isRound)
            {
                notRoundDragables.Add(d);
            }
        }
    }
}
