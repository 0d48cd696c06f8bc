/*
 * Message sent to board observers with the hex point of a selected cell.
 */
using Gamelogic.Grids;
using PrisaFen;

public class GridCellNotifications : INotificationParam {
    public FlatHexPoint point;
}
