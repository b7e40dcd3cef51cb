/*
 * Contract for objects that check for and react to tutorial step starts and ends.
 */
using Game.Data;

/// <summary>
/// 新手引导对象接口
/// </summary>
public interface IGuideObject
{
    void CheckGuide();
    void DoGuideStepStart(TutorialStep step);
    void DoGuideStepEnd(TutorialStep step);
}
