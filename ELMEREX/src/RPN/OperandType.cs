/*
 * Kinds are numbered 1 to 5, so a default OperandType, 0, names none.
 */
using UnityEngine;

namespace RPN
{
    public enum OperandType
    {
        Func = 1,
        Date = 2,
        Number = 3,
        Boolean = 4,
        String = 5,
    }
}
