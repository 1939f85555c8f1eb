/*
 * Holds one level map: its name, difficulty range, symbol, grid size and the cells that carry
 * content. One constructor reads a JSONObject using the key constants below, and ToJsonObject
 * writes one back with the same keys. Cells are kept in a flat array and found by a linear search
 * on row and column.
 */
using System;

[Serializable]
public class MapData
{
    public string MapName;
    public float MinDifficult = 0;
    public float MaxDifficult;
    public int Difficult = 0;
    public string SymbolMap;
    public int MapRow;
    public int MapCol;
    public Cell[] CellArray;

    /// <summary>
    /// These key strings must match the map JSON exactly; the reader and writer both use them.
    /// </summary>
    public static string MAP_NAME = "Mapname";
    public static string CONTENT = "Content";
    public static string DIFFICULT = "Difficult";
    public static string MIN_DIFFICULT = "Min_Difficult";
    public static string MAX_DIFFICULT = "Max_Difficult";
    public static string SYMBOL = "symbol";
    public static string MAP_ROW = "MapRow";
    public static string MAP_COLUMN = "MapCol";

    public static string ROW = "row";
    public static string COLUMN = "col";
    public static string VALUE = "value";

    public MapData()
    {

    }
    /// <summary>
    /// Mapname, symbol, MapRow, MapCol and Content are read without a presence check, while the two
    /// difficulty keys are optional.
    /// </summary>
    public MapData(JSONObject data)
    {
        MapName = data.GetField(MAP_NAME).str;

        // When the key is absent the field keeps its initial value of 0.
        if (data.keys.Contains(MIN_DIFFICULT))
        {
            MinDifficult = data.GetField(MIN_DIFFICULT).f;
        }

        if (data.keys.Contains(MAX_DIFFICULT))
        {
            MaxDifficult = data.GetField(MAX_DIFFICULT).f;
        }

        SymbolMap = data.GetField(SYMBOL).str;
        // Numbers arrive as floats and are truncated to int.
        MapRow = (int)data.GetField(MAP_ROW).f;
        MapCol = (int)data.GetField(MAP_COLUMN).f;

        JSONObject contentObj = data.GetField(CONTENT);
        // One Cell is made per Content element, in the same order.
        CellArray = new Cell[contentObj.Count];
        for (int i = 0; i < contentObj.Count; i++)
        {
            JSONObject row = contentObj[i];
            int rowCell = (int)row.GetField(ROW).f;
            int colcell = (int)row.GetField(COLUMN).f;
            string valueCell = row.GetField(VALUE).str;
            CellArray[i] = new Cell(rowCell, colcell, valueCell);
        }
    }
    /// <summary>
    /// Returns the first cell whose row and column both match, or null when there is none or the
    /// array is null; cost grows with the cell count.
    /// </summary>
    public Cell GetCell(int row, int col)
    {
        if (CellArray != null)
        {
            foreach (Cell item in CellArray)
            {
                if (item != null && item.CompareCell(row, col))
                {
                    return item;
                }
            }
        }

        return null;
    }

    public JSONObject ToJsonObject()
    {
        if (CellArray != null)
        {
            JSONObject jsonData = new JSONObject(JSONObject.Type.OBJECT);
            JSONObject contentJson = new JSONObject(JSONObject.Type.ARRAY);

            foreach (Cell item in CellArray)
            {
                JSONObject itemJson = new JSONObject(JSONObject.Type.OBJECT);
                // ValueRowCol is not written, since the Cell constructor rebuilds it on reading.
                itemJson.AddField(ROW, item.Row);
                itemJson.AddField(COLUMN, item.Col);
                itemJson.AddField(VALUE, item.Value);
                contentJson.Add(itemJson);
            }

            jsonData.AddField(MAP_NAME, MapName);
            jsonData.AddField(CONTENT, contentJson);
            jsonData.AddField(MIN_DIFFICULT, MinDifficult);
            jsonData.AddField(MAX_DIFFICULT, MaxDifficult);
            jsonData.AddField(SYMBOL, SymbolMap);
            jsonData.AddField(MAP_ROW, MapRow);
            jsonData.AddField(MAP_COLUMN, MapCol);
            return jsonData;
        }
        // With no cell array an empty JSONObject is returned instead of the map.
        return new JSONObject();

    }
}

/// <summary>
/// A single map cell at a grid position, holding a string value.
/// </summary>
[Serializable]
public class Cell
{
    public int Row;
    public int Col;
    public string Value;
    public int ValueRowCol;
    public Cell(int row, int col, string value)
    {
        Row = row;
        Col = col;
        Value = value;
        // Packs the position into one number: row 3, column 4 gives 34. Results are distinct only
        // while Col stays within 0 to 9, since row 1, column 12 and row 2, column 2 both give 22.
        ValueRowCol = Row * 10 + Col;
    }

    public bool CompareCell(int rol, int col)
    {
        if (Row == rol && Col == col)
        {
            return true;
        }
        return false;
    }
}
