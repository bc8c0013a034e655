/// <summary>
/// Start-screen state base that caches the sibling StartSceneController as owner.
/// </summary>
public class StartState : State {

	protected StartSceneController owner;

	protected virtual void Awake() {
		owner = GetComponent<StartSceneController>();
	}
}
