/*
 * Base for game modes. Subclasses must supply Initialize and Begin, and may override the rewards
 * and the countdown result, which default to 15 diamonds, 3 stars, no bonus and true.
 */
using UnityEngine;

public abstract class GameMode : MonoBehaviour {

    [SerializeField]
    public bool useDefaultItemConfirmedLogic;

    [SerializeField]
    public bool useDefaultItemDroppedLogic;

    [SerializeField]
    public MapScreenType returnToMainMenuMapTarget;

    public abstract void Initialize();
    public abstract void Begin();

    public virtual int GetDiamondsReward(int stars)
    {
        return 15;
    }

    public virtual int GetStarsReward()
    {
        return 3;
    }

    public virtual int GetDiamondsRewardBonus()
    {
        return 0;
    }

    public virtual bool OnCountdownFinished()
    {
        return true;
    }
}
