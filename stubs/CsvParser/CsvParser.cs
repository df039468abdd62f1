// Stand-in for C2TPro's CsvParser: splits CSV text into rows of cells.
using System.Collections.Generic;
using System.Text;

namespace C2TPro
{
    public static class CsvParser
    {
        // Cells are kept as written, without trimming. A quoted cell may hold commas, line breaks
        // and doubled quotes (read as one quote). Lines end with LF, CRLF or CR; a line break at
        // the very end adds no empty row.
        public static string[][] Parse(string csv)
        {
            List<string[]> rows = new List<string[]>();
            List<string> cells = new List<string>();
            StringBuilder cell = new StringBuilder();
            bool quoted = false;
            bool inRow = false;

            for (int i = 0; i < csv.Length; i++)
            {
                char c = csv[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        cell.Append(c);
                    }
                    else if (i + 1 < csv.Length && csv[i + 1] == '"')
                    {
                        cell.Append('"');
                        i++;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && i + 1 < csv.Length && csv[i + 1] == '\n')
                    {
                        i++;
                    }
                    cells.Add(cell.ToString());
                    cell.Length = 0;
                    rows.Add(cells.ToArray());
                    cells.Clear();
                    inRow = false;
                }
                else
                {
                    inRow = true;
                    if (c == '"')
                    {
                        quoted = true;
                    }
                    else if (c == ',')
                    {
                        cells.Add(cell.ToString());
                        cell.Length = 0;
                    }
                    else
                    {
                        cell.Append(c);
                    }
                }
            }

            if (inRow)
            {
                cells.Add(cell.ToString());
                rows.Add(cells.ToArray());
            }
            return rows.ToArray();
        }
    }
}
