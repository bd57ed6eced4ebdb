/// <summary>
/// Player states, from idle through jump preparation and flipping to dead.
/// </summary>
public enum PlayerState
{
	Idle,
	PrepJump,
	Flip,
	Dead
}
