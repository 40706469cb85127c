/*
 * Star pickup that tracks overlapping trigger colliders whose tag is in tagMask and shows a
 * default, overlapping or collected sprite. It can be collected only while at least one such
 * collider overlaps, and only once, after which it keeps the collected sprite.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectableItemStar : CollectableItem
{
    [Header("References")]
    public Sprite stateDefault;
    public Sprite stateOverlapping;
    public Sprite stateCollected;
    public SpriteRenderer model;
    /// <summary>
    /// Nothing resets this flag, so a star collects at most once.
    /// </summary>
    bool collected = false;

    [Header("Options")]
    public List<string> tagMask = new List<string>();

    /// <summary>
    /// A set counts each overlapping collider once, so duplicate enter events don't inflate the
    /// count.
    /// </summary>
    private HashSet<Collider2D> overlappers = new HashSet<Collider2D>();

    enum State
    {
        Default, 
        Overlapping,
        Collected
    }

    public override bool IsCollectable()
    {
        return overlappers.Count != 0 && !collected;
    }

    private void OnTriggerEnter2D(Collider2D trigger)
    {
        if (tagMask.Contains(trigger.tag) && !overlappers.Contains(trigger))
        {
            overlappers.Add(trigger);
            // Once collected, a new overlap keeps the collected sprite.
            model.sprite = collected ? stateCollected : stateOverlapping;
        }
    }

    private void OnTriggerExit2D(Collider2D trigger)
    {
        if (tagMask.Contains(trigger.tag) && overlappers.Contains(trigger))
        {
            overlappers.Remove(trigger);
            // The sprite reverts only when the last overlapper leaves: with two inside and one
            // exiting, it stays overlapping.
            if(overlappers.Count == 0 && !collected)
            {
                model.sprite = stateDefault;
            }
        }
    }

    public override bool TryCollect()
    {
        if(IsCollectable())
        {
            collected = true;
            model.sprite = stateCollected;
            return true;
        } else
        {
            return false;
        }
    }
}
