/*
 * HudManager's observer payloads: a pressed pie or board button, or one team's dice result.
 */
using UnityEngine;

public class HudNotifications : PrisaFen.INotificationParam {

	public PieButton button; 

}

public class HudBoardButtonNotifications : PrisaFen.INotificationParam {

	public BoardButton button;
}

public class HudDiceNotifications : PrisaFen.INotificationParam {

	public int team;
	public int value;

}
