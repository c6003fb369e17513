// Stand-in for Ideafixxxer's CsvParser: splits CSV text into rows of fields. A field may be quoted,
// and then holds commas, line breaks and doubled quotes (""). An empty line is a row of no fields.
using System.Collections.Generic;
using System.Text;

namespace Ideafixxxer.CsvParser
{
    public class CsvParser
    {
        public static string[][] Parse(string input)
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var field = new StringBuilder();
            var quoted = false;
            var lineStart = 0;

            for (var i = 0; i < input.Length; i++)
            {
                var c = input[i];
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < input.Length && input[i + 1] == '"')
                        field.Append(input[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\r' || c == '\n')
                {
                    EndRow(rows, row, field, i > lineStart);
                    if (c == '\r' && i + 1 < input.Length && input[i + 1] == '\n')
                        i++;
                    lineStart = i + 1;
                }
                else
                {
                    field.Append(c);
                }
            }

            if (input.Length > lineStart)
                EndRow(rows, row, field, true);
            return rows.ToArray();
        }

        static void EndRow(List<string[]> rows, List<string> row, StringBuilder field, bool hasText)
        {
            if (hasText)
                row.Add(field.ToString());
            rows.Add(row.ToArray());
            row.Clear();
            field.Clear();
        }
    }
}
