/*
 * Holds the cash price of each character, indexed by character number.
 */
using UnityEngine;

public static class Resource
{
		public static readonly int[] CharacterPrice = new int[]{ 0, 100, 200, 300, 400, 500, 600, 700, 800, 900 };
}
