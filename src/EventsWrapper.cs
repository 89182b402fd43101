using System;

/// <summary>
/// Hands the game's advertising requests to whoever listens: each Raise call fires the event of
/// the same name.
/// </summary>
public class EventsWrapper
{
    private static EventsWrapper instance;

    public event EventHandler NeedShowBottomBanerAdvertise;
    public event EventHandler NeedHideBottomBanerAdvertise;
    public event EventHandler NeedPrepareLevelAdvertise;
    public event EventHandler NeedShowLevelAdvertise;

    public static EventsWrapper GetInstance()
    {
        if (instance == null)
        {
            instance = new EventsWrapper();
        }
        return instance;
    }

    public void RaiseNeedShowBottomBanerAdvertise()
    {
        Raise(NeedShowBottomBanerAdvertise);
    }

    public void RaiseNeedHideBottomBanerAdvertise()
    {
        Raise(NeedHideBottomBanerAdvertise);
    }

    public void RaiseNeedPrepareLevelAdvertise()
    {
        Raise(NeedPrepareLevelAdvertise);
    }

    public void RaiseNeedShowLevelAdvertise()
    {
        Raise(NeedShowLevelAdvertise);
    }

    private void Raise(EventHandler handler)
    {
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }
}
