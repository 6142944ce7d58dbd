/*
 * Builds a pbRubikCube value from one config_fightstep fight step.
 */
using UnityEngine;
using protobuf;

namespace ELMEREX
{
    public interface IFightCmdCreator
    {
        pbRubikCube CreateFightData(config_fightstep step);
    }
}
