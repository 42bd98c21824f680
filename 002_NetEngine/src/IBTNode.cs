/// <summary>
/// Declares a node status enum and a node interface that converts to and from JSON and advances by
/// a time step through Loop.
/// </summary>
public enum BTNodeStatus
{
    Inited = 0,
    Running = 1,
    End = 2,
}

public interface IBTNode
{
    LitJson.JsonData ToJsonData();
    void ParseFrom(LitJson.JsonData data);
    BTNodeStatus status { get; set; }
    bool isRuning { get; set; }
    bool isValid { get; set; }
    void Loop(float deltaTime, object context);
}
