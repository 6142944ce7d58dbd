/*
 * Plain holder of integer arrays for time, HP limit, attack, heal and shield.
 */
using UnityEngine;

namespace ELMEREX
{
	public class max_min {
		public int[] time;
		public int[] hp_limit;
		public int[] ack_num;
		public int[] heal_num;
		public int[] shield_num;
	}
}
