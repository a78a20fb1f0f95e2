/// <summary>
/// A Stone stage's view, keeping the Sharpen view's behavior unchanged.
/// </summary>
public class StageStoneItemView : StageSharpenItemView {
}
