using UnityEngine;

public class Loading
{
    /// <summary>
    /// The loading overlay that is up, or null: Loading3 between pages, GlobalLoading from the launch
    /// page, Loading2 at the end.
    /// </summary>
    public static MonoBehaviour current
    {
        get
        {
            if (Loading3.Instance)
            {
                return Loading3.Instance;
            }
            if (GlobalLoading.Instance)
            {
                return GlobalLoading.Instance;
            }
            if (Loading2.Instance)
            {
                return Loading2.Instance;
            }
            return null;
        }
    }
}
