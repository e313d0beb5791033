/*
 * Lists the ways a player customization item can be acquired.
 */
namespace SYVOLIX.Player {
	public enum AcqType {
		Purchase,
		Video,
		Achievement
	}
}
