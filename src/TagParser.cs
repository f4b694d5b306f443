/*
 * Expands templates in two passes: {SYSDATE} or {SYSDATE:format} tags become a date fixed at
 * construction, either the current time or a supplied one, then String.Format fills numbered items
 * from the argument list copied at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace TriggerAction.CommonHelpers
{
    public class TagParser
    {
        public TagParser(IEnumerable<object> args)
        {
            m_args = args == null ? new List<object>() : args.ToList();
            m_sysDate = System.DateTime.Now;
        }

        public TagParser(DateTime dt, IEnumerable<object> args)
        {
            m_args = args == null ? new List<object>() : args.ToList();
            m_sysDate = dt;
        }

        public virtual string ReplaceTags(string input)
        {
            if (input == null)
                return null;

            // Dates go first because String.Format throws FormatException on a non-numeric item
            // such as {SYSDATE}; "{SYSDATE:yyyy}_{0}" with args ["a"] gives the year, "_", then
            // "a".
            input = ReplaceSysDateTag(input);

            return String.Format(input, m_args.ToArray());
        }

        protected string ReplaceSysDateTag(string input)
        {
            if (input == null)
                return null;

            input = m_sysDateReg.Replace(input, (Match match) =>
            {
                string format = match.Groups[2].Value;
                return m_sysDate.ToString(format);
            });

            return input;
        }

        protected DateTime m_sysDate;
        protected List<object> m_args; // for format
        private static Regex m_sysDateReg = new Regex("\\{SYSDATE" + "(:([^\\}]*)?|)" + "\\}");
    }
}
