using System;
using System.Collections.Generic;
using System.Globalization;

namespace RPN
{
    /// <summary>
    /// Condition expressions such as "3 >= 2 && !(1 == 0)": numbers, true/false, the comparisons
    /// &lt; &lt;= &gt; &gt;= == (or =) !=, the logic ! &amp;&amp; ||, and parentheses. Parse turns the
    /// text into reverse Polish notation; Evaluate computes it to a bool (or a number when no
    /// operator applies). A number stands for true when it is not 0.
    /// </summary>
    public class Rpn
    {
        // binding strength of each operator; "!" is the only unary one
        private static readonly Dictionary<string, int> _precedence = new Dictionary<string, int>
        {
            { "||", 1 }, { "&&", 2 }, { "==", 3 }, { "!=", 3 },
            { "<", 4 }, { "<=", 4 }, { ">", 4 }, { ">=", 4 }, { "!", 5 },
        };

        // operands (a boxed double or bool) and operators (string) in postfix order
        private readonly List<object> _postfix = new List<object>();

        /// <summary>
        /// False when the text is not a well-formed expression, for example when a name was left in
        /// it unreplaced.
        /// </summary>
        public bool Parse(string expression)
        {
            _postfix.Clear();
            List<object> tokens = Tokenize(expression);
            if (tokens == null || tokens.Count == 0)
            {
                return false;
            }

            Stack<string> ops = new Stack<string>();
            foreach (object token in tokens)
            {
                string op = token as string;
                if (op == null)
                {
                    _postfix.Add(token);
                }
                else if (op == "(")
                {
                    ops.Push(op);
                }
                else if (op == ")")
                {
                    while (ops.Count > 0 && ops.Peek() != "(")
                    {
                        _postfix.Add(ops.Pop());
                    }
                    if (ops.Count == 0)
                    {
                        _postfix.Clear();
                        return false;
                    }
                    ops.Pop();
                }
                else
                {
                    // "!" binds to the right, so a waiting "!" stays for "!!x"; the binary
                    // operators bind to the left.
                    while (op != "!" && ops.Count > 0 && ops.Peek() != "(" && _precedence[ops.Peek()] >= _precedence[op])
                    {
                        _postfix.Add(ops.Pop());
                    }
                    ops.Push(op);
                }
            }
            while (ops.Count > 0)
            {
                string op = ops.Pop();
                if (op == "(")
                {
                    _postfix.Clear();
                    return false;
                }
                _postfix.Add(op);
            }

            // Each operand adds one value and each binary operator takes two and gives one; a
            // well-formed expression ends with exactly one value and never runs short.
            int depth = 0;
            foreach (object item in _postfix)
            {
                string op = item as string;
                if (op == null)
                {
                    depth++;
                }
                else if (op == "!")
                {
                    if (depth < 1) { _postfix.Clear(); return false; }
                }
                else
                {
                    if (depth < 2) { _postfix.Clear(); return false; }
                    depth--;
                }
            }
            if (depth != 1)
            {
                _postfix.Clear();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The value of the last parsed expression; null when nothing was parsed.
        /// </summary>
        public object Evaluate()
        {
            if (_postfix.Count == 0)
            {
                return null;
            }
            Stack<object> values = new Stack<object>();
            foreach (object item in _postfix)
            {
                string op = item as string;
                if (op == null)
                {
                    values.Push(item);
                    continue;
                }
                if (op == "!")
                {
                    values.Push(!ToBool(values.Pop()));
                    continue;
                }
                object right = values.Pop();
                object left = values.Pop();
                switch (op)
                {
                    case "||": values.Push(ToBool(left) || ToBool(right)); break;
                    case "&&": values.Push(ToBool(left) && ToBool(right)); break;
                    case "==": values.Push(ToNumber(left) == ToNumber(right)); break;
                    case "!=": values.Push(ToNumber(left) != ToNumber(right)); break;
                    case "<": values.Push(ToNumber(left) < ToNumber(right)); break;
                    case "<=": values.Push(ToNumber(left) <= ToNumber(right)); break;
                    case ">": values.Push(ToNumber(left) > ToNumber(right)); break;
                    case ">=": values.Push(ToNumber(left) >= ToNumber(right)); break;
                }
            }
            return values.Pop();
        }

        private static bool ToBool(object value)
        {
            return value is bool ? (bool)value : (double)value != 0;
        }

        private static double ToNumber(object value)
        {
            return value is bool ? ((bool)value ? 1 : 0) : (double)value;
        }

        /// <summary>
        /// Operands become a boxed double or bool, operators and parentheses strings; null on an
        /// unknown character or name.
        /// </summary>
        private static List<object> Tokenize(string text)
        {
            List<object> tokens = new List<object>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                if (char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (char.IsDigit(c) || c == '.')
                {
                    int start = i;
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                    {
                        i++;
                    }
                    double number;
                    if (!double.TryParse(text.Substring(start, i - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        return null;
                    }
                    tokens.Add(number);
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    int start = i;
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_'))
                    {
                        i++;
                    }
                    string word = text.Substring(start, i - start).ToLowerInvariant();
                    if (word != "true" && word != "false")
                    {
                        return null;
                    }
                    tokens.Add(word == "true");
                }
                else
                {
                    string two = i + 1 < text.Length ? text.Substring(i, 2) : string.Empty;
                    if (two == "&&" || two == "||" || two == "==" || two == "!=" || two == "<=" || two == ">=")
                    {
                        tokens.Add(two);
                        i += 2;
                    }
                    else if (c == '=')
                    {
                        tokens.Add("==");
                        i++;
                    }
                    else if (c == '<' || c == '>' || c == '!' || c == '(' || c == ')')
                    {
                        tokens.Add(c.ToString());
                        i++;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return tokens;
        }
    }
}
