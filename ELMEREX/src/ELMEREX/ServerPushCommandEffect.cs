/*
 * Forwards server-pushed effects to CommandEffectMgr tagged as ServerPush: a single effect through
 * Exec, or the whole eData list through ParseData. It finishes immediately in both cases.
 */
using System.Collections.Generic;
using protobuf;

namespace ELMEREX
{
    public class ServerPushCommandEffect : CommandEffectBase
    {
        public ServerPushCommandEffect(CommandEffType type) : base(type)
        {
        }

        public override void Exec(pbFightEffect data)
        {
            CommandEffectMgr.Instance.DirectExecEffect(new List<protobuf.pbFightEffect> { data }, EffectSource.ServerPush);
            isFinish = true;
        }
        public override void ParseData()
        {
            CommandEffectMgr.Instance.DirectExecEffect(eData, EffectSource.ServerPush);
            isFinish = true;
        }
    }
}
