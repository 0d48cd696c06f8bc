using Gamelogic.Grids;
using AppEldelix;

/// <summary>
/// Observer payload carrying the grid point of a picked cell.
/// </summary>
public class GridCellNotifications : INotificationParam {
    public FlatHexPoint point;
}
