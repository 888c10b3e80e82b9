/*
 * Hashes a string with SHA-1 over its UTF-8 bytes. The digest can come back as the raw 20 bytes or
 * as a 40-character lowercase hex string built from those bytes.
 */
using System.Security.Cryptography;
using System.Text;


public class IdProvider {
	public static string GetShaHashStringFor(string input)
	{
		byte[] hash = GetShaHashByteArrayFor(input);
		
		// Each byte becomes two hex characters, so the builder is sized to exactly twice the
		// digest length.
		StringBuilder sb = new StringBuilder(hash.Length * 2);
		
		foreach (byte b in hash)
		{
		    // "x2" means "format this number as two-character lowercase hex"
		    sb.Append(b.ToString("x2"));
		}
		
		return sb.ToString();
	}

	public static byte[] GetShaHashByteArrayFor(string input)
	{
		using (SHA1Managed sha1 = new SHA1Managed()) {
		   return sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
		}		
	}
}
