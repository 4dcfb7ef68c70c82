namespace AnimationOrTween
{
	/// <summary>
	/// Whether the animation will disable itself when finished playback.
	/// </summary>

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
