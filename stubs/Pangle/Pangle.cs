// Stand-in for the Pangle ad SDK: there is no ad network here. Initialising always succeeds, and a
// rewarded video "plays" and reports at once that it was watched to the end.
public class Pangle : PangleBase
{
    public delegate void RewardVideoCallBack(bool watched);

    public static new void InitializeSDK(PangleInitializeCallBack callback)
    {
        callback(true, "no ad network: stand-in");
    }

    public static void ShowRewardVideo(RewardVideoCallBack callback)
    {
        callback(true);
    }
}
