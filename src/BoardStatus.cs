/// <summary>
/// Five board states; bsCompletedWaitFinish lies between bsPlaying and bsCompleted.
/// </summary>
public enum BoardStatus
{
	bsShowing,
	bsPlaying,
	bsCompletedWaitFinish,
	bsCompleted,
	bsNotCompleted
}
