/*
 * Holds its own protobuf copy of a fight rule and compares two settings by value over a fixed set
 * of rule fields. The operators let a caller tell whether a new rule differs from the one it
 * already holds, while Equals and GetHashCode stay on reference identity.
 */
using System;
using protobuf;
using ProtoBuf;
namespace ELMEREX
{
	//辅助类 用于判断规则是否改变 --> 对旧规则进行替代
	public class RuleSetting
	{
		
		private pbFightRule _rule;
		
		public RuleSetting(pbFightRule rule)
		{
			// The deep copy means later changes to the caller's rule object do not change this
			// setting or its comparisons.
			_rule = ProtoBuf.Serializer.DeepClone<pbFightRule>(rule);
		}
		
		public pbFightRule Rule 
	    {
	        get { return _rule; }
	    }
		
		public static bool operator ==(RuleSetting lhs,RuleSetting rhs)
		{
			bool result = false;
			// Same reference, including both null, is equal without reading any field.
			if(object.ReferenceEquals(lhs,rhs))
				return true;
			if(object.ReferenceEquals(lhs,null)||object.ReferenceEquals(rhs,null))
				return false;
			// Only the fields listed here count; any other field of the rule may differ and the
			// two settings still compare equal.
			if(
			lhs.Rule.time==rhs.Rule.time&&
			lhs.Rule.item_visual==rhs.Rule.item_visual&&
			lhs.Rule.hp_visual==rhs.Rule.hp_visual&&
			lhs.Rule.hp_limit==rhs.Rule.hp_limit&&
			lhs.Rule.hp_visual==rhs.Rule.hp_visual&&
			lhs.Rule.act_skill==rhs.Rule.act_skill&&
			lhs.Rule.pass_skill==rhs.Rule.pass_skill&&
			lhs.Rule.ack_num==rhs.Rule.ack_num&&
			lhs.Rule.heal_num==rhs.Rule.heal_num&&
			lhs.Rule.shield_num==rhs.Rule.shield_num&&
			lhs.Rule.shield_limit==rhs.Rule.shield_limit&&
			lhs.Rule.theme==rhs.Rule.theme &&
			lhs.Rule.robot==rhs.Rule.robot &&
			lhs.Rule.dice == rhs.Rule.dice
			)
			{
				result = true;
			}
			return result;
		}
		
		public static bool operator !=(RuleSetting lhs,RuleSetting rhs)
		{
			// Gives the exact opposite of == in every case: same reference is not unequal, and
			// exactly one null is unequal.
			bool result = true;
			if(object.ReferenceEquals(lhs,rhs))
				return false;
			if(object.ReferenceEquals(lhs,null)||object.ReferenceEquals(rhs,null))
				return true;
			if(
			lhs.Rule.time==rhs.Rule.time&&
			lhs.Rule.item_visual==rhs.Rule.item_visual&&
			lhs.Rule.hp_visual==rhs.Rule.hp_visual&&
			lhs.Rule.hp_limit==rhs.Rule.hp_limit&&
			lhs.Rule.hp_visual==rhs.Rule.hp_visual&&
			lhs.Rule.act_skill==rhs.Rule.act_skill&&
			lhs.Rule.pass_skill==rhs.Rule.pass_skill&&
			lhs.Rule.ack_num==rhs.Rule.ack_num&&
			lhs.Rule.heal_num==rhs.Rule.heal_num&&
			lhs.Rule.shield_num==rhs.Rule.shield_num&&
			lhs.Rule.shield_limit==rhs.Rule.shield_limit&&
			lhs.Rule.theme==rhs.Rule.theme &&
			lhs.Rule.robot == rhs.Rule.robot &&
			lhs.Rule.dice == rhs.Rule.dice
			)
			{
				result = false;
			}
			return result;
		}

        /// <summary>
        /// Unlike ==, this stays reference equality, so two distinct settings with equal fields are
        /// == but not Equals, and hashed collections treat them as different keys.
        /// </summary>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

    }
}
