/// <summary>
/// Observer payload carrying the flick game's pressed screen button.
/// </summary>
public class ScreenNotifications : PrisaFen.INotificationParam {
	public UnityEngine.MonoBehaviour item;
}
