namespace AnimationOrTween
{
	/// <summary>
	/// What happens if the tweeners are disabled when the trigger condition occurs.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,			// Do not enable the tweener
		EnableThenPlay = 1,		// Enables the tweener, then plays it
	}
}
