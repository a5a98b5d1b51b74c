/*
 * XORs each character shifted left by its index mod 16; "ab" gives 97 ^ 196 = 165.
 */
namespace App.Core
{
	public static class KeyHash
	{
		public static int Hash(string key)
		{
			int length = key.Length;
			int hash = 0;
			for (int i = 0; i < length; i++)
			{
				int character = (int)key[i];
				int shift = i & 15;
				hash ^= character << shift;
			}
			return hash;
		}
	}
}
