/// <summary>
/// Holds no state; its constructor and private execute method are both empty.
/// </summary>
public class SyncToServer {
	public SyncToServer () {
	}

	private void execute () {
	}
}
