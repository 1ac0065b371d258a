/// <summary>
/// Plain data record for one guide step: its dialog, target UI, layout arrays and next step id.
/// </summary>
public class guideMeta
{
    public int id;
    public string dialog;
    public string attachUI;
    public int[] pos;
    public int[] size;
    public int next;
    public int[] talkPos;
    public string talkButtonText;
    public string effect;
}
