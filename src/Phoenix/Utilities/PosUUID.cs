/*
 * Turns a type and member name into a repeatable MD5-based Guid, and converts Guids to and from
 * 16-byte arrays and dash-free lowercase hex, mapping Guid.Empty to null and malformed byte input
 * to Guid.Empty.
 */
using System;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Phoenix.Utilities
{
	public abstract class PosUUID
	{
		protected PosUUID()
		{
		}
		
		public static Guid UuidForMember(Type type, MemberInfo member)
		{
			return UuidFromString(type.FullName + "." + member.Name);
		}
		
		public static Guid UuidFromString(string name)
		{
			MD5CryptoServiceProvider provider = new MD5CryptoServiceProvider();
			byte[] bytes = Encoding.UTF8.GetBytes(name);
			
			bytes = provider.ComputeHash(bytes);
			// The Guid constructor reads bytes 6 and 7 as a little-endian short, so byte 7 holds
			// the first hex digit of the third group.
			bytes[7] &= 0x0F; // Clear the version bits
			bytes[7] |= 0x30; // Set the version to 3
			
			return new Guid(bytes);
		}
		
		public static Guid UuidFromBytes(byte[] data)
		{
			// Any length but exactly 16 gives Guid.Empty instead of the exception the Guid
			// constructor would throw.
			if (data == null || data.Length != 16)
			{
				return Guid.Empty;
			}
			
			return new Guid(data);
		}
		
		public static byte[] UuidToBytes(Guid uuid)
		{
			if (uuid == Guid.Empty)
			{
				return null;
			}
			
			return uuid.ToByteArray();
		}
		
		public static string UuidToString(Guid uuid)
		{
			return uuid.ToString().ToLower().Replace("-", string.Empty);
		}
	}
}
