/*
 * Holds a public and private key as two 64-bit unsigned values.
 */
using UnityEngine;

namespace TinyNet{
public class DH64Pair	
	{
		public ulong publickey;
		public ulong privatekey;
		
	public DH64Pair() {} 
	}
}
