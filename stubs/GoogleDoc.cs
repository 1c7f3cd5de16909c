// Stand-in for the spreadsheet reader (SA.GoogleDoc): a doc is read from the game's resources, a
// tab-separated text file of the doc's name (src/Resources/Dogs), row 0 its header; one worksheet a
// doc.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace SA.GoogleDoc
{
    public static class API
    {
        static readonly Dictionary<string, string[][]> docs = new Dictionary<string, string[][]>();

        /// <summary>The cell converted to T; an empty or missing cell gives T's default.</summary>
        public static T GetValue<T>(string doc, int row, int column, int worksheet)
        {
            string[][] rows;
            if (!docs.TryGetValue(doc, out rows))
            {
                TextAsset text = Resources.Load<TextAsset>(doc);
                rows = text == null ? new string[0][] : text.text.Split('\n').Select(l => l.TrimEnd('\r').Split('\t')).ToArray();
                docs[doc] = rows;
            }
            if (row >= rows.Length || column >= rows[row].Length || rows[row][column].Length == 0)
                return default(T);
            return (T)Convert.ChangeType(rows[row][column], typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
