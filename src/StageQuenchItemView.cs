/// <summary>
/// A Quench stage's view, keeping the Sharpen view's behavior unchanged.
/// </summary>
public class StageQuenchItemView : StageSharpenItemView {
}
