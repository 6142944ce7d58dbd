/*
 * Contract for a condition: Init takes string parameters, then Check returns true or false.
 */
using UnityEngine;
namespace ELMEREX
{
    public interface ICondition
    {
        void Init(string[] param);
        bool Check();
    }
}
