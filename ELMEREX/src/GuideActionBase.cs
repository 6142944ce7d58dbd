/// <summary>
/// 不获取config表，全部数据客户端写死
/// </summary>
public abstract class GuideActionBase
{
    /// <summary>
    /// ShowPlayerAction reads Id to decide whether to report the guide start.
    /// </summary>
    public int Id;
    protected bool _isFinished;
    /// <summary>
    /// Arguments arrive untyped, and each subclass converts them itself.
    /// </summary>
    public abstract void Init(params object[] ars);

    public abstract bool OnGuideBegin();

    public abstract bool OnGuideFinished();

    public abstract bool IsFinished();

    public virtual void Update(float time) { }
}
