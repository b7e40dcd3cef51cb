/*
 * Ends the effect as soon as it starts, for any target interface.
 */
using Game.Data;

public class DummyShowEffect : ShowInterfaceEffect
{
	public override bool CanTakeEffect(Interface target)
	{
		return true;
	}
	
	public override void TakeEffect()
	{
		base.TakeEffect();
		OnEffectEnd(this);
	}
}
