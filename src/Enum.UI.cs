/*
 * Pairs a grid column's display header, empty by default, with its name.
 */
namespace PDXplorerDB;

public class GridColumnSetting
{
    #region Properties

    public string Header { get; set; } = string.Empty;
    public string Name { get; set; }

    #endregion Properties
}
