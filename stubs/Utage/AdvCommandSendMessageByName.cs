// Stand-in for the Utage story engine's SendMessageByName command (namespace Utage): one scenario row sent
// to a game method, which reads the row's cells and holds the scenario while IsWait is set.
using System.Collections.Generic;
using System.Globalization;

namespace Utage
{
    /// <summary>The scenario columns.</summary>
    public enum AdvColumnName
    {
        Command,
        Arg1,
        Arg2,
        Arg3,
        Arg4,
        Arg5,
        Arg6,
        Text,
    }

    public class AdvCommandSendMessageByName
    {
        readonly Dictionary<string, string> row;

        internal AdvCommandSendMessageByName(Dictionary<string, string> row)
        {
            this.row = row;
        }

        /// <summary>While set, the scenario waits on this command.</summary>
        public bool IsWait { get; set; }

        /// <summary>The cell of the column read as T, or defaultValue when the cell is empty.</summary>
        public T ParseCellOptional<T>(AdvColumnName column, T defaultValue)
        {
            string cell = AdvScenarioPlayer.Cell(row, column);
            if (cell.Length == 0) return defaultValue;
            return (T)System.Convert.ChangeType(cell, typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
