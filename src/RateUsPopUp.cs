/// <summary>
/// Asks the player for a rating; rating is remembered, so the map no longer asks.
/// </summary>
public class RateUsPopUp : BasePopUp
{
    public void OnClickRate()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        UnlockManager.instance.SaveRateused();
        Close();
    }

    public void OnClickClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        Close();
    }
}
