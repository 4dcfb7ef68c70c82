namespace AnimationOrTween
{
	/// <summary>
	/// Direction of the play operation.
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
