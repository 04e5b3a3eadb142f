// Stand-in for the Utage story engine's scenario player (namespace Utage). A scenario is read through the
// asset file manager from "Scenario/<label>.tsv": tab-separated rows under a header row of column names
// (Command, Arg1..Arg6, Text). It plays on the engine's clock: a text row (no command) shows its Text for
// PageSeconds (one frame in skip mode); a SendMessageByName row sends its command to the method Arg2 of the
// active GameObject named Arg1 and waits while the command's IsWait is set; EndScenario ends it; other rows
// are passed over. With no scenario file the scenario just ends. OnEndScenario is raised at the end.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Utage
{
    public class AdvScenarioPlayer
    {
        const string ScenarioPath = "Scenario/{0}.tsv";
        const float PageSeconds = 2f;

        readonly AdvEngine engine;

        internal AdvScenarioPlayer(AdvEngine engine)
        {
            this.engine = engine;
        }

        public UnityEvent<AdvScenarioPlayer> OnEndScenario { get; } = new UnityEvent<AdvScenarioPlayer>();

        internal IEnumerator Play(string label)
        {
            AssetFileBase file = AssetFileManager.GetFile(string.Format(ScenarioPath, label), AssetFileType.Text);
            yield return file.LoadAsync(() => { }, () => { });
            List<Dictionary<string, string>> rows = file.IsLoadEnd && file.Text != null ? Parse(file.Text.text) : new List<Dictionary<string, string>>();
            file.Unload();

            foreach (Dictionary<string, string> row in rows)
            {
                string command = Cell(row, AdvColumnName.Command);
                if (command == "EndScenario") break;
                if (command == "SendMessageByName")
                {
                    AdvCommandSendMessageByName sent = new AdvCommandSendMessageByName(row);
                    GameObject target = GameObject.Find(Cell(row, AdvColumnName.Arg1));
                    if (target == null) Debug.LogError("SendMessageByName: no GameObject " + Cell(row, AdvColumnName.Arg1));
                    else target.SendMessage(Cell(row, AdvColumnName.Arg2), sent);
                    while (sent.IsWait) yield return null;
                }
                else if (command.Length == 0 && Cell(row, AdvColumnName.Text).Length > 0)
                {
                    engine.ShowText(Cell(row, AdvColumnName.Text));
                    float shown = 0f;
                    do
                    {
                        yield return null;
                        shown += Time.deltaTime;
                    } while (shown < PageSeconds && !engine.Config.IsSkip);
                }
            }
            yield return null;
            OnEndScenario.Invoke(this);
        }

        static List<Dictionary<string, string>> Parse(string text)
        {
            List<Dictionary<string, string>> rows = new List<Dictionary<string, string>>();
            string[] lines = text.Replace("\r\n", "\n").Split('\n');
            string[] header = lines[0].Split('\t');
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0) continue;
                string[] cells = lines[i].Split('\t');
                Dictionary<string, string> row = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                for (int c = 0; c < header.Length && c < cells.Length; c++) row[header[c].Trim()] = cells[c];
                rows.Add(row);
            }
            return rows;
        }

        internal static string Cell(Dictionary<string, string> row, AdvColumnName column)
        {
            string value;
            return row.TryGetValue(column.ToString(), out value) ? value.Trim() : "";
        }
    }
}
