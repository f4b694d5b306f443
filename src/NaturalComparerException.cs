/*
 * Exception type that carries only a message, meant for NaturalComparer according to its summary.
 */
using System;

namespace TriggerAction.CommonHelpers
{
    /// <summary>
    /// NaturalComparer で使われる専用の例外クラス
    /// </summary>
    public class NaturalComparerException : Exception
    {
        public NaturalComparerException(string msg)
            : base(msg)
        {
        }
    }
}
