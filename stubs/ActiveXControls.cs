// Stand-in for two ActiveX controls and their MFC wrappers: the MSFlexGrid grid (CMSFlexGrid:
// row count, row, column, redraw and cell colours kept per control) and the modem control
// (CApax, a device: its calls are recorded, and its state is set by SetApaxDeviceState).
using System.Collections.Generic;

internal partial class Module1
{
    internal class FlexGrid
    {
        public int rows = 2, row, col, redraw = 1, refreshes;
        public readonly Dictionary<long, int[]> cellColors = new Dictionary<long, int[]>();

        public int[] Cell(int r, int c)
        {
            long key = ((long)r << 32) | (uint)c;
            if (!cellColors.TryGetValue(key, out int[] colors))
            {
                cellColors[key] = colors = new int[] { 0xFFFFFF, 0 };
            }
            return colors;
        }
    }

    internal static readonly Dictionary<int, FlexGrid> flexGrids = new Dictionary<int, FlexGrid>();

    internal static unsafe FlexGrid GridOf(void* control)
    {
        lock (flexGrids)
        {
            if (!flexGrids.TryGetValue((int)control, out FlexGrid grid))
            {
                flexGrids[(int)control] = grid = new FlexGrid();
            }
            return grid;
        }
    }

    internal static unsafe int GetGridRows(CMSFlexGrid* pthis) => GridOf(pthis).rows;
    internal static unsafe int GetGridRow(CMSFlexGrid* pthis) => GridOf(pthis).row;
    internal static unsafe void SetGridRow(CMSFlexGrid* pthis, int row) => GridOf(pthis).row = row;
    internal static unsafe void SetGridCol(CMSFlexGrid* pthis, int col) => GridOf(pthis).col = col;
    internal static unsafe void SetGridRedraw(CMSFlexGrid* pthis, int redraw) => GridOf(pthis).redraw = redraw;

    internal static unsafe void SetGridCellBackColor(CMSFlexGrid* pthis, int color)
    {
        FlexGrid grid = GridOf(pthis);
        grid.Cell(grid.row, grid.col)[0] = color;
    }

    internal static unsafe void SetGridCellForeColor(CMSFlexGrid* pthis, int color)
    {
        FlexGrid grid = GridOf(pthis);
        grid.Cell(grid.row, grid.col)[1] = color;
    }

    /// <summary>
    /// This stub only records the dispatch ID and ignores the rest. MFC's CWnd::InvokeHelper calls
    /// the control's method through IDispatch and fills the return value.
    /// </summary>
    internal static unsafe void InvokeGridHelper(CWnd* pthis, int dwDispID, int wFlags, int vtRet, int pvRet, int pbParamInfo)
    {
        RecordControlCall(pthis, "invoke " + dwDispID);
    }

    /// <summary>
    /// The stub only counts refreshes and never repaints.
    /// </summary>
    internal static unsafe void InvokeGridRefresh(CWnd* pthis)
    {
        GridOf(pthis).refreshes++;
    }

    internal class Apax
    {
        public string dialString = "";
        public int number1, number2, deviceState;
    }

    internal static readonly Dictionary<int, Apax> apaxControls = new Dictionary<int, Apax>();

    internal static unsafe Apax ApaxOf(CApax* control)
    {
        lock (apaxControls)
        {
            if (!apaxControls.TryGetValue((int)control, out Apax apax))
            {
                apaxControls[(int)control] = apax = new Apax();
            }
            return apax;
        }
    }

    internal static unsafe void SetApaxDeviceState(CApax* pthis, int state) => ApaxOf(pthis).deviceState = state;

    internal static unsafe void dnj(CApax* pthis, sbyte* dial) => ApaxOf(pthis).dialString = new string(dial);
    internal static unsafe void dnk(CApax* pthis, int value) => ApaxOf(pthis).number1 = value;
    internal static unsafe void dni(CApax* pthis, int value) => ApaxOf(pthis).number2 = value;
    internal static unsafe int dnh(CApax* pthis) => ApaxOf(pthis).deviceState;
    internal static unsafe void dnn(CApax* pthis, int value) => RecordControlCall(pthis, "dnn " + value);
    internal static unsafe void dne(CApax* pthis, int value) => RecordControlCall(pthis, "dne " + value);
    internal static unsafe void dno(CApax* pthis, int value) => RecordControlCall(pthis, "dno " + value);
    internal static unsafe void dna(CApax* pthis) => RecordControlCall(pthis, "dna");
    internal static unsafe void dmz(CApax* pthis) => RecordControlCall(pthis, "dmz");
    internal static unsafe void dmx(CApax* pthis) => RecordControlCall(pthis, "dmx");
    internal static unsafe void dnd(CApax* pthis) => RecordControlCall(pthis, "dnd");
}
