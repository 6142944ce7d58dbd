/*
 * Masks banned words with asterisks and strips unwanted characters. The word list is loaded once
 * from the "filter" text resource.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ELMEREX
{
    public class FilterHelper
    {
        private List<string> _words;

        public FilterHelper()
        {
            TextAsset t = Resources.Load<TextAsset>("filter");
            string lib = t.text.Trim();
            // Windows line breaks are turned into the separator, so the file may list one word per
            // line or join words with it; a bare "\n" does not split, and blank entries remain but
            // are skipped in Detect.
            lib = lib.Replace("\r\n", "、");
            _words = new List<string>(lib.Split('、'));
            for (int i = 0; i < _words.Count; i++)
            {
                _words[i] = _words[i].Trim();
            }
        }

        public string Detect(string src)
        {
            string str = src;
            if (string.IsNullOrEmpty(src))
            {
                return str;
            }
            // A string that is itself a listed word is masked whole, keeping its length.
            if (_words.Contains(src))
            {
                char[] arr = src.ToCharArray();
                str = string.Empty;
                for (int i = 0; i < arr.Length; i++)
                {
                    str += "*";
                }
            }
            for (int j = 0; j < _words.Count; j++)
            {
                if (string.IsNullOrEmpty(_words[j]))
                {
                    continue;
                }
                // Words are replaced in list order by as many asterisks as they have characters,
                // so the word "ab" turns "xaby" into "x**y".
                if (str.Contains(_words[j]))
                {
                    string word = _words[j];
                    str = str.Replace(_words[j], FillChar(word.Length));
                }
            }
            // \p{Cs} matches UTF-16 surrogate halves, so characters outside the Basic Multilingual
            // Plane, such as many emoji, are removed after masking.
            string result = System.Text.RegularExpressions.Regex.Replace(str, @"\p{Cs}", string.Empty);
            return result;
        }

        private string FillChar(int len)
        {
            string res = string.Empty;
            for (int i = 0; i < len; i++)
            {
                res += "*";
            }
            return res;
        }

        public string ReplaceEmoji(string content)
        {
            if (string.IsNullOrEmpty(content))
            {
                return content;
            }
            // What gets removed depends entirely on the regex pattern stored in that string table
            // entry.
            string pattern = StringTable.Get(StringDefine.COMMON_OTHERS);
            return System.Text.RegularExpressions.Regex.Replace(content, pattern, string.Empty);
        }
    }
}
