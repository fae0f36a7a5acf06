/// <summary>
/// Grid of the call time wheel. It lays its rows out as the NGUI grid does; the wheel reads its cell
/// height to step by whole rows.
/// </summary>
public class UIGridEx : UIGrid {
}
