namespace AnimationOrTween
{
	/// <summary>
	/// Type of event that will trigger the tweening animation.
	/// </summary>

	public enum Trigger
	{
		OnClick			= 0,
		OnHover			= 1,	// Activates when the mouse hovers over the collider
		OnPress			= 2,	// Activates when the mouse or touch influences the collider
		OnHoverTrue		= 3,	// Activates when 'isOver' becomes true
		OnHoverFalse	= 4,	// Activates when 'isOver' becomes false
		OnPressTrue		= 5,	// Activates when 'isPressing' becomes true
		OnPressFalse	= 6,	// Activates when 'isPressing' becomes false
		OnActivate		= 7,	// Animation is always activated (you probably don't care)
		OnActivateTrue	= 8,	// Animation is activated if 'isActive' is true
		OnActivateFalse	= 9,	// Animation is activated if 'isActive' is false
		OnDoubleClick	= 10,	// Activates when the mouse double-clicks the collider
		OnSelect		= 11,	// Activates when the object gets selected
		OnSelectTrue	= 12,	// Activates when 'isSelected' becomes true
		OnSelectFalse	= 13,	// Activates when 'isSelected' becomes false
	}
}
