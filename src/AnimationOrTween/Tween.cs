using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction the tween will play the animation.
	/// </summary>

	public enum Direction
	{
		Reverse	= -1,
		Toggle	=  0,
		Forward =  1,
	}

	/// <summary>
	/// What triggers the animation?
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Which behavior will be applied in relation to the collider status.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// The reverse direction should disable the collider.
		/// Forward direction should enable it.
		/// </summary>

		DoNothing,

		/// <summary>
		/// Always activate the target object and collider before playing the animation.
		/// </summary>

		EnableThenPlay,
	}

	/// <summary>
	/// Which behavior will be applied in relation to the collider status.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
