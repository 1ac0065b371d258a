/// <summary>
/// Holds the Pangle SDK version as two strings, one dotted and one digits only, plus delegate types
/// for starting the SDK and reporting the result.
/// </summary>
public abstract class PangleBase
{
    //当前Pangle Unity摄入层SDK版本
    public const string PangleSdkVersion = "4.1.0.2";
    //当前Pangle Unity摄入层SDK转换为数字的版本
    public const string PangleSdkVersionNumber = "4102";

    public delegate void InitializeSDK(PangleInitializeCallBack callback);
    public delegate void PangleInitializeCallBack(bool success, string message);
}
