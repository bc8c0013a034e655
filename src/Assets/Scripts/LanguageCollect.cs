using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The text table. Texts are found by id (1-based); the language follows Controller.languageSelect.
/// Placeholders {0}..{4} are filled from the arguments of GetMenuName (strings; one caller passes an object[]).
/// </summary>
public class LanguageCollect
{
    static LanguageCollect instance;

    public static LanguageCollect Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new LanguageCollect();
            }
            return instance;
        }
    }

    // Key: index = text id - 1.
    Dictionary<int, LanguageData> texts = new Dictionary<int, LanguageData>();

    /// <summary>
    /// Fills the table from the language file: one text a line, tab separated: id, EN, CN, TC, JP.
    /// Lines that do not start with a number (header, comments) are skipped; "\n" in a text is a line break.
    /// </summary>
    public void Load(string tsvText)
    {
        texts.Clear();
        string[] lines = tsvText.Split('\n');
        for (int i = 0; i < lines.Length; i++)
        {
            string line = lines[i].TrimEnd('\r');
            string[] cells = line.Split('\t');
            int id;
            if (cells.Length < 2 || !int.TryParse(cells[0].Trim(), out id))
            {
                continue;
            }
            LanguageData data = new LanguageData
            {
                EN = Cell(cells, 1),
                CN = Cell(cells, 2),
                TC = Cell(cells, 3),
                JP = Cell(cells, 4)
            };
            texts[id - 1] = data;
        }
    }

    static string Cell(string[] cells, int column)
    {
        if (column >= cells.Length)
        {
            return null;
        }
        return cells[column].Replace("\\n", "\n");
    }

    public void SetMenuName(int index, LanguageData data)
    {
        texts[index] = data;
    }

    public string GetMenuName(int id, params object[] args)
    {
        LanguageData data;
        if (!texts.TryGetValue(id - 1, out data))
        {
            StringBuilder missing = new StringBuilder("#" + id);
            if (args != null)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    missing.Append(' ').Append(args[i]);
                }
            }
            return missing.ToString();
        }
        string text = Text(data);
        if (args != null)
        {
            for (int i = 0; i < args.Length; i++)
            {
                text = text.Replace("{" + i + "}", args[i] == null ? "" : args[i].ToString());
            }
        }
        return text;
    }

    string Text(LanguageData data)
    {
        string text;
        switch (Controller.languageSelect)
        {
            case "CN":
                text = data.CN;
                break;
            case "TC":
                text = data.TC;
                break;
            case "JP":
                text = data.JP;
                break;
            default:
                text = data.EN;
                break;
        }
        if (string.IsNullOrEmpty(text))
        {
            text = data.EN;
        }
        return text ?? "";
    }

    /// <summary>
    /// The date of a campaign month; month % 12 == 0 is December of the year before.
    /// </summary>
    public string ShowTime(int month)
    {
        int year = month / 12 + Informations.beginYear;
        int monthOfYear = month % 12;
        if (monthOfYear == 0)
        {
            monthOfYear = 12;
            year--;
        }
        return GetMenuName(47, year.ToString(), monthOfYear.ToString());
    }
}
