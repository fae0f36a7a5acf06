using System.Globalization;

/// <summary>
/// One row of a GUtTable. Serialize reads the row's cells by index; the _To helpers give the
/// default for an empty or unreadable cell.
/// </summary>
public abstract class GUtEntry
{
    public abstract void Serialize(string[] row);

    protected int _ToInt32(string[] row, int index)
    {
        return _ToInt32(row, index, 0);
    }

    /// <summary>
    /// The integer in row[index], e.g. "12" gives 12 and "" gives defaultValue.
    /// </summary>
    protected int _ToInt32(string[] row, int index, int defaultValue)
    {
        int value;
        return int.TryParse(row[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }

    protected float _ToFloat(string[] row, int index)
    {
        return _ToFloat(row, index, 0f);
    }

    /// <summary>
    /// The number in row[index] with '.' as decimal point, e.g. "1.5" gives 1.5f.
    /// </summary>
    protected float _ToFloat(string[] row, int index, float defaultValue)
    {
        float value;
        return float.TryParse(row[index], NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
    }
}
